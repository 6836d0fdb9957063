using NorneFen.SNS;

namespace NorneFen.UI
{
	/// <summary>
	/// A row of a friend list (RankBase): the friend at the row's index when it was made, and the friend's name.
	/// </summary>
	public class UISNSFriendListItem : UIGridItem
	{
		public UILabel labelName;
		private SNSUser mFriend;

		public SNSUser friend { get { return mFriend; } }
		public string friendId { get { return mFriend.id; } }

		protected override void InitItem()
		{
			base.InitItem();
			mFriend = (mGrid as RankBase).GetFriend(itemData.index);
			if (labelName)
				labelName.text = mFriend.name;
		}
	}
}
