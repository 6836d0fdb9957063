/*
 * Holds the user's score data and the game-wide manager that owns it. GameUserData pushes each
 * change of score and bestScore to DataManager, and a score above the best also raises bestScore.
 * GameManager keeps the chosen game type and mode plus session flags, and routes AddScore into
 * userData.
 */
using System;
using NorneFen;
using NorneFen.Network;
using NorneFen.UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PopStarArcade
{
	[Serializable]
	public class GameUserData : IDataContainer
	{
		/// <summary>
		/// Looked up on first read once a DataManager instance exists; until then the getter
		/// returns null and tries again next time.
		/// </summary>
		private DataManager.DataClass mDataClass;
		private int mScore;
		private int mBestScore;

		public DataManager.DataClass dataClass
		{
			get
			{
				if (mDataClass == null && ManagerBase<DataManager>.instance)
					mDataClass = ManagerBase<DataManager>.instance.GetDataClass(this);
				return mDataClass;
			}
		}

		public string[] dataNames
		{
			get { return dataClass.dataNames; }
		}

		/// <summary>
		/// Each UpdateData overload forwards only when a DataManager instance exists; otherwise the
		/// call is dropped.
		/// </summary>
		public void UpdateData()
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this);
		}

		public void UpdateData(string dataName)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this, dataName);
		}

		public void UpdateData(string dataName, object dataValue)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, dataValue);
		}

		public void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, fromValue, toValue, delay, duration);
		}

		[DataObservable]
		public int score
		{
			get { return mScore; }
			set
			{
				mScore = value;
				// bestScore is updated and reported before score. For example, with a best of 100,
				// setting 120 reports bestScore 120 first, then score 120.
				if (mScore > bestScore)
					bestScore = mScore;
				UpdateData("score", score);
			}
		}

		[DataObservable]
		public int bestScore
		{
			get { return mBestScore; }
			set
			{
				mBestScore = value;
				UpdateData("bestScore", bestScore);
			}
		}
	}

	public class GameManager : ManagerBase<GameManager>
	{
		[DataObservable]
		public GameType gameType;
		[DataObservable]
		public GameMode gameMode = GameMode.Normal;
		/// <summary>
		/// Session-only flags, excluded from Unity serialization.
		/// </summary>
		[NonSerialized]
		public bool resumeGame;
		[NonSerialized]
		public bool loadGame;
		[NonSerialized]
		public bool chooseGame = true;

		public GameUserData userData = new GameUserData();

		protected override void Awake()
		{
			base.Awake();
			// Ties the frame rate to the display refresh.
			QualitySettings.vSyncCount = 1;
			UIDialogButton.onStaticClick.Add(OnClickDialogButton);
		}

		protected virtual void OnDestroy()
		{
			UIDialogButton.onStaticClick.Remove(OnClickDialogButton);
		}

		public void AddScore(int score)
		{
			// Goes through the score setter, so the best score and data updates follow
			// automatically.
			userData.score += score;
		}

		private void OnClickDialogButton(UIDialogButton button)
		{
		}
	}
}
