/*
 * Drives SNS sign-in through the selected api, and the api's callbacks move the status on.
 * Initialize and Login enter a waiting status and call the api. OnResultInitialize, OnResultLogin
 * and OnResultFriendList then advance the status or, through Fail, enter LoginFailed.
 * OnResultSelfInfo stores the player and clears the friend list. AddFriend then refills it, and
 * OnResultFriendList marks the info as loaded. Invitations keep one callback per user id until
 * their result arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorneFen.SNS
{
	/// <summary>
	/// Signs in to the SNS chosen by snsType (one of apis) and keeps its users: the player, the
	/// friends and the customer-service user. The api's results move the status on.
	/// </summary>
	public class SNSManager : ManagerLogic<SNSManager, Status>
	{
		public SNSApi[] apis = new SNSApi[0];
		public string systemUserId = "System";
		public string systemUserName = "Word/CustomerService";

		protected int mSelectedApi = -1;
		private SNSUser mSelfUser;
		private SNSUser mSystemUser;
		private List<SNSUser> mFriends = new List<SNSUser>();
		private string mError = string.Empty;
		private Dictionary<string, Action<string, bool, string>> mInvitations = new Dictionary<string, Action<string, bool, string>>();

		public IDictionary selfInfo { get; set; }

		public string snsType
		{
			get { return api ? api.snsType : string.Empty; }
			set
			{
				// With no break, the last api with a matching type wins; an unknown type keeps the
				// current choice.
				for (int i = 0; i < apis.Length; i++)
				{
					if (apis[i].snsType == value)
						mSelectedApi = i;
				}
			}
		}

		public SNSApi api
		{
			// mSelectedApi starts at -1, so api is null until snsType picks one.
			get { return (mSelectedApi < 0 || mSelectedApi >= apis.Length) ? null : apis[mSelectedApi]; }
		}

		/// <summary>
		/// Without an api, the manager counts as a dummy.
		/// </summary>
		public bool isDummy { get { return api ? api.isDummy : true; } }
		public string error { get { return mError; } }
		public SNSUser selfUser { get { return mSelfUser; } }
		public string selfId { get { return mSelfUser != null ? mSelfUser.id : string.Empty; } }

		public SNSUser systemUser
		{
			get
			{
				// Built once; the localized name is taken at first use.
				if (mSystemUser == null)
					mSystemUser = new SNSUser { id = systemUserId, name = LocalizationManager.instance.Get(systemUserName), systemUser = true };
				return mSystemUser;
			}
		}

		/// <summary>
		/// Every status waits for the api's result.
		/// </summary>
		public override Status GetNextStatus(Status status)
		{
			return status;
		}

		public void Initialize()
		{
			mError = string.Empty;
			EnterStatus(Status.Initializing);
			api.Initialize();
		}

		public void Login()
		{
			EnterStatus(Status.LoggingIn);
			api.Login();
		}

		public void Logout()
		{
			api.Logout();
			mSelfUser = null;
			selfInfo = null;
			mFriends.Clear();
			EnterStatus(Status.None);
		}

		public bool IsLoggedIn()
		{
			return api && api.IsLoggedIn();
		}

		public void OnResultInitialize(bool result, string error)
		{
			if (result)
				EnterStatus(Status.Initialized);
			else
				Fail(error);
		}

		public void OnResultLogin(bool result, string error)
		{
			if (!result)
			{
				Fail(error);
				return;
			}
			EnterStatus(Status.LoadingInfo);
			api.InvokeSelfInfo();
		}

		public void OnResultSelfInfo(IDictionary selfDict, bool result, string error)
		{
			if (!result)
			{
				Fail(error);
				return;
			}
			selfInfo = selfDict;
			// The player is marked as an app friend, and the friend list is emptied for AddFriend
			// to fill again.
			mSelfUser = NewUser(selfDict, true);
			mSelfUser.selfUser = true;
			mFriends.Clear();
		}

		public SNSUser AddFriend(IDictionary friendDict, bool appFriend)
		{
			SNSUser friend = NewUser(friendDict, appFriend);
			// A friend with the same id is replaced, and the new entry goes to the end.
			mFriends.RemoveAll(user => user.id == friend.id);
			mFriends.Add(friend);
			return friend;
		}

		public void OnResultFriendList(bool result, string error)
		{
			if (result)
				EnterStatus(Status.LoadedInfo);
			else
				Fail(error);
		}

		public void SendInvitation(string userId, Action<string, bool, string> onResult)
		{
			// A second invitation to the same user replaces the earlier callback.
			mInvitations[userId] = onResult;
			api.SendInvitation(userId);
		}

		public void OnResultInvitation(string userId, bool result, string error)
		{
			Action<string, bool, string> onResult;
			if (mInvitations.TryGetValue(userId, out onResult))
			{
				// Removed before the callback runs, so the callback can send again.
				mInvitations.Remove(userId);
				if (onResult != null)
					onResult(userId, result, error);
			}
		}

		/// <summary>
		/// Takes the name and picture of a known user from the SNS's answer.
		/// </summary>
		public void OnResultUserInfo(string userId, IDictionary userDict, bool result, string error)
		{
			SNSUser user = GetFriend(userId);
			// Only users in the friend list are updated; the player and the system user are not.
			if (!result || user == null)
				return;
			user.name = api.GetName(userDict);
			user.pictureURL = api.GetPictureURL(userDict);
			user.UpdateData();
		}

		public SNSUser GetFriend(string userId)
		{
			return mFriends.Find(user => user.id == userId);
		}

		public List<string> GetFriendIds(bool appFriendOnly)
		{
			return CloneFriendsList(false, appFriendOnly, false).ConvertAll(user => user.id);
		}

		/// <summary>
		/// A new list of the friends (only app friends when asked), with the player and the
		/// customer-service user when asked.
		/// </summary>
		public List<SNSUser> CloneFriendsList(bool includeSelf, bool appFriendOnly, bool includeSystem)
		{
			// FindAll yields a new list, so callers may change it freely. The player and then the
			// system user go after the friends.
			List<SNSUser> users = mFriends.FindAll(user => !appFriendOnly || user.appFriend);
			if (includeSelf && mSelfUser != null)
				users.Add(mSelfUser);
			if (includeSystem)
				users.Add(systemUser);
			return users;
		}

		private SNSUser NewUser(IDictionary dict, bool appFriend)
		{
			return new SNSUser { id = api.GetId(dict), name = api.GetName(dict), pictureURL = api.GetPictureURL(dict), appFriend = appFriend };
		}

		private void Fail(string error)
		{
			// The message stays readable through error until Initialize clears it.
			mError = error;
			EnterStatus(Status.LoginFailed);
		}
	}
}
