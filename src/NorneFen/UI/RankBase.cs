using System.Collections.Generic;
using System.Linq;
using NorneFen.SNS;

namespace NorneFen.UI
{
	/// <summary>
	/// The player and the SNS friends, one row each, highest value (GetFriendValue) first; built on start.
	/// </summary>
	public abstract class RankBase : UIGrid
	{
		protected List<SNSUser> mFriends = new List<SNSUser>();

		protected override void Start()
		{
			base.Start();
			RefreshRank();
		}

		public abstract double GetFriendValue(SNSUser friend);

		public void RefreshRank()
		{
			// A tie puts the player first.
			mFriends = ManagerLogic<SNSManager, Status>.instance.CloneFriendsList(true, false, false).OrderByDescending(GetFriendValue).ThenBy(friend => !friend.selfUser).ToList();
			columns = 1;
			rows = mFriends.Count;
			InitList();
		}

		public SNSUser GetFriend(int index)
		{
			return mFriends[index];
		}
	}
}
