using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// The score of the game. An amount added with feedback goes to finalScore (the predicted total)
	/// at once and reaches score when its flying label lands; without feedback it is credited to score.
	/// </summary>
	public class PSAFactors : DataContainer
	{
		public EventDelegates0 onScoreGoaled = new EventDelegates0();

		private int mScore;
		private int mFinalScore;
		private int mTargetScore;
		private bool mScoreGoaled;

		[DataObservable]
		public int score
		{
			get { return mScore; }
			private set
			{
				mScore = value;
				UpdateData("score", mScore);
			}
		}

		[DataObservable]
		public int finalScore
		{
			get { return mFinalScore; }
			private set
			{
				mFinalScore = value;
				UpdateData("finalScore", mFinalScore);
			}
		}

		[DataObservable]
		public int targetScore
		{
			get { return mTargetScore; }
			set
			{
				mTargetScore = value;
				UpdateData("targetScore", mTargetScore);
			}
		}

		public bool scoreGoaled
		{
			get { return mScoreGoaled; }
		}

		public void Reset()
		{
			SetScore(0);
		}

		public void StartStage()
		{
			mScoreGoaled = false;
			CheckScore();
		}

		/// <summary>
		/// Raises onScoreGoaled when the predicted total reaches the target.
		/// </summary>
		public void CheckScore()
		{
			bool goaled = finalScore >= targetScore;

			if (goaled == mScoreGoaled)
				return;
			mScoreGoaled = goaled;
			if (goaled)
				onScoreGoaled.Invoke();
		}

		public void AddScore(int amount, PSAScoreType scoreType, bool feedback = true)
		{
			if (feedback)
				finalScore += amount;
			else
				score += amount;
			CheckScore();
		}

		public void SetScore(int value)
		{
			score = value;
			finalScore = value;
			CheckScore();
		}
	}
}
