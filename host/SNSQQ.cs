using System;
using System.Collections.Generic;
using NorneFen;
using NorneFen.SNS;

// Stand-in of the QQ sign-in service (not the game's code, not the QQ SDK): signs in as the Title's LoginStarter's
// editor self id (mEditorSelfId) and lists its other editor ids (mEditorAppFriendIds) as the friends who play the
// game, and otherFriendIds as friends who do not, whom the game invites. Each user's name is its id; invitations
// always go through.
public class SNSQQ : SNSApi
{
	public string otherFriendIds = "Test31,Test32";

	private string mSelfId;
	private string mAppFriendIds = string.Empty;
	private bool mLoggedIn;

	public override string snsType
	{
		get { return "SNSQQ"; }
	}

	public override bool IsLoggedIn()
	{
		return mLoggedIn;
	}

	public override void Initialize()
	{
		OnResultInitialize(true, string.Empty);
	}

	// The ids come from the LoginStarter when there is one (the Title); a sign-in elsewhere keeps the last ones.
	public override void Login()
	{
		LoginStarter starter = FindObjectOfType<LoginStarter>();
		if (starter)
		{
			mSelfId = starter.mEditorSelfId;
			mAppFriendIds = starter.mEditorAppFriendIds;
		}
		mLoggedIn = true;
		OnResultLogin(true, string.Empty);
	}

	public override void Logout()
	{
		mLoggedIn = false;
	}

	public override void InvokeSelfInfo()
	{
		OnResultSelfInfo(User(mSelfId), true, string.Empty);
		InvokeFriendList();
	}

	public override void InvokeFriendList()
	{
		foreach (string id in mAppFriendIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			AddFriend(User(id), true);
		foreach (string id in otherFriendIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			AddFriend(User(id), false);
		OnResultFriendList(true, string.Empty);
	}

	public override void SendInvitation(string userId)
	{
		OnResultInvitation(userId, true, string.Empty);
	}

	private Dictionary<string, object> User(string id)
	{
		return new Dictionary<string, object> { { idKey, id }, { nameKey, id }, { pictureUrlKey, string.Empty } };
	}
}
