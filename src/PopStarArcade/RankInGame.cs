using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// The ranking shown during play, which knows the player's row and plays the player passing a friend.
	/// </summary>
	public class RankInGame : Rank
	{
		private int mSelfIndex;

		public int selfIndex { get { return mSelfIndex; } }

		public RankItemBase selfItem { get { return GetItem(mSelfIndex, 0) as RankItemBase; } }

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
