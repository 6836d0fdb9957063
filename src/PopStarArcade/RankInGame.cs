using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// The ranking shown during play, which knows the player's row and plays the player passing a friend when the score
	/// reaches that friend's best.
	/// </summary>
	public class RankInGame : Rank
	{
		private int mSelfIndex;

		public int selfIndex { get { return mSelfIndex; } }

		public RankItemBase selfItem { get { return GetItem(mSelfIndex, 0) as RankItemBase; } }

		protected override void Start()
		{
			base.Start();
			RankEffectLogic.instance.onChangeStatus.Add(OnChangeRankEffect);
		}

		/// <summary>
		/// The score reaching the best of the friend above starts the rank effect, which waits for the dialogs to close.
		/// </summary>
		void Update()
		{
			RankEffectLogic effect = RankEffectLogic.instance;
			if (mSelfIndex > 0 && effect.status == RankEffectLogicStatus.Wait
				&& PSALogic.instance.gameFactors.score >= GetFriendValue((GetItem(mSelfIndex - 1, 0) as RankItemBase).friend))
				effect.EnterStatus(RankEffectLogicStatus.ChangeInGame);
		}

		/// <summary>
		/// Once the rank effect has waited, the player's row passes the friend above.
		/// </summary>
		void OnChangeRankEffect(RankEffectLogicStatus prevStatus, RankEffectLogicStatus nextStatus)
		{
			if (prevStatus == RankEffectLogicStatus.ChangeInGame)
				PlayChangeRank(mSelfIndex);
		}

		protected override void OnPreInitList()
		{
			base.OnPreInitList();
			mSelfIndex = mFriends.FindIndex(friend => friend.selfUser);
		}

		/// <summary>
		/// The player's row at index moves up one place and the friend there moves down.
		/// </summary>
		public void PlayChangeRank(int index)
		{
			UIGridItemData self = mDataArray[index, 0];
			UIGridItemData other = mDataArray[index - 1, 0];
			mDataArray[index - 1, 0] = self;
			mDataArray[index, 0] = other;
			self.row = index - 1;
			other.row = index;
			mSelfIndex = index - 1;
			foreach (UIGridItemData data in new[] { self, other })
			{
				data.gridItem.OnReplaced(data.row == index ? index - 1 : index, 0);
				data.gridItem.MoveToPosition(data.gridItem.originPosition);
			}
		}
	}
}
