using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorneFen;
using NorneFen.Mail;
using NorneFen.Network;
using NorneFen.Util;
using NorneFen.SNS;
using PopStarArcade;
using Xunit;
using ItemManager = PopStarArcade.ItemManager;

// Sign-in, server storage, mail, notices and the friend ranking against the game server stand-in, started in-process.
public class NetworkTests : EngineTest, IDisposable
{
	readonly GameServer.Server server = GameServer.Server.Start(0);

	public NetworkTests()
	{
		Environment.SetEnvironmentVariable("PSA_GAME_URL", server.url);
	}

	void IDisposable.Dispose()
	{
		Dispose();
		server.Stop();
	}

	// The program started (Logo, then Title) on the player's own data folder: Title resumes the last login, or logs in as a guest
	// (stand-alone SNS) on the game server. Returns the player's id.
	string Play(string player) { return Play(dataDir, player); }

	internal static string Play(string dataDir, string player)
	{
		string dir = Path.Combine(dataDir, player);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PSA_DATA_DIR", dir);
		EngineHost.Reset();
		Scenes.RegisterAll();
		LoadScene("Logo");
		EngineHost.Wait(1f);
		if (!LoginManager.instance.isLoggedIn)
		{
			EngineHost.Click(GameObject.Find("UI Root(2D)/Login/Guest"));
			EngineHost.Wait(1f);
		}
		return SNSManager.instance.selfId;
	}

	[Fact]
	public void GuestLoginReachesDoneAndSelfDataRoundTripsThroughTheServer()
	{
		string id = Play("a");
		Assert.Equal(LoginStatus.Done, LoginManager.instance.status);
		Assert.StartsWith("Dummy_", id);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		DataStorageManager.instance.SaveString("MaxScore", "500");
		EngineHost.Wait(1f);

		Assert.Equal(id, Play("a"));
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.Equal("500", DataStorageManager.instance.GetComponent<DataStorageNVPServer>().LoadString("MaxScore"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void LoginFailsWithTheTimeoutErrorWhenTheServerDoesNotAnswer()
	{
		server.Stop();
		LoadScene("Title");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Login/Guest"));
		EngineHost.Wait(1f);
		Assert.Equal(LoginStatus.DownloadingServer, LoginManager.instance.status);
		EngineHost.Wait(10f);
		Assert.Equal(LoginStatus.Failed, LoginManager.instance.status);
		Assert.Equal("Could not log in.\nThe server did not answer in time.", GameObject.Find("Dialog(Common)(Clone)/Text").GetComponent<UILabel>().text);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	// The SNS lists the friend, whose values are then fetched from the server as at login.
	static void AddFriend(string id, string name)
	{
		SNSManager.instance.AddFriend(new Dictionary<string, object> { { "id", id }, { "name", name } }, true);
		((PHFriendData)PHFriendData.instance).RequestFriendData(SNSManager.instance.GetFriendIds(true), string.Empty, null);
		EngineHost.Wait(1f);
	}

	static UILabel LabelAt(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>();
	}

	[Fact]
	public void AHeartMailedFromTheRankingIsReadAndReceivedInTheFriendsMailbox()
	{
		string friendId = Play("a");
		Play("b");
		AddFriend(friendId, "Ann");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		EngineHost.Click(GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (1,0)/AppFriend/Mail"));
		EngineHost.Frame();
		var newMail = (UIDlgNewMail)Generic.topDialog;
		Assert.Equal("Ann", newMail.labelRecipient.text);
		newMail.message = "Hello";
		EngineHost.Click(GameObject.Find("Dialog(NewMail)(Clone)/Send"));
		EngineHost.Wait(1f);
		Assert.True(newMail.closeCalled);
		Assert.False(GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (1,0)/AppFriend/Mail").GetComponent<UIButton>().isEnabled);

		Play("a");
		int hearts = ItemManager.instance.heartItem.itemCount;
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		Assert.Equal("Hello", LabelAt("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Message").text);
		EngineHost.Click(GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)"));
		EngineHost.Frame();
		Assert.Equal("Hello", LabelAt("Dialog(ReadMail)(Clone)/Message").text);
		Assert.Equal("领取", LabelAt("Dialog(ReadMail)(Clone)/Button1/Label").text);
		EngineHost.Click(GameObject.Find("Dialog(ReadMail)(Clone)/Button1"));
		EngineHost.Wait(1f);
		Assert.Equal(hearts + 1, ItemManager.instance.heartItem.itemCount);
		Assert.Null(GameObject.Find("Dialog(ReadMail)(Clone)"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void TheFriendRankingShowsTheFriendsScores()
	{
		string friendId = Play("a");
		DataStorageManager.instance.SaveString("MaxScore", "500");
		EngineHost.Wait(1f);
		Play("b");
		DataStorageManager.instance.SaveString("MaxScore", "300");
		AddFriend(friendId, "Ann");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		Assert.Equal("500", LabelAt("Dialog(Ranking)(Clone)/Rank/Friend (0,0)/Score").text);
		Assert.True(GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (0,0)/AppFriend").activeSelf);
		Assert.Equal("300", LabelAt("Dialog(Ranking)(Clone)/Rank/Friend (1,0)/Score").text);
		Assert.True(GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (1,0)/Self").activeSelf);
	}

	[Fact]
	public void ARetriedBatchDoesNotSendItsAnsweredMailAgain()
	{
		string friendId = Play("a");
		Play("b");
		MailManager.instance.SendMail(MailUserType.User, friendId, new MailContentItem("Once", null, 0), false);
		MailManager.instance.DeleteMail("no such mail");
		EngineHost.Wait(11f);

		Play("a");
		MailManager.instance.RequestMailList();
		EngineHost.Wait(1f);
		Assert.Single(MailManager.instance.mailList);
	}

	[Fact]
	public void NoticeListLoadsNewestFirstAndOpensANotice()
	{
		Play("a");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Notices"));
		EngineHost.Wait(1f);
		Assert.Equal(3, GameObject.Find("Dialog(Notices)(Clone)/NoticeList").GetComponent<NorneFen.UI.UINoticeList>().noticeCount);
		Assert.Equal("Weekly ranking is open", GameObject.Find("Dialog(Notices)(Clone)/NoticeList/Notice (0,0)/Subject").GetComponent<UILabel>().text);
		Assert.Equal("Welcome", GameObject.Find("Dialog(Notices)(Clone)/NoticeList/Notice (2,0)/Subject").GetComponent<UILabel>().text);

		EngineHost.Click(GameObject.Find("Dialog(Notices)(Clone)/NoticeList/Notice (1,0)"));
		EngineHost.Wait(1f);
		Assert.Equal("Send hearts to your friends", GameObject.Find("Dialog(NoticeContent)(Clone)/Title").GetComponent<UILabel>().text);
		Assert.Equal("Send hearts to your friends: see the game for details.", GameObject.Find("Dialog(NoticeContent)(Clone)/Text").GetComponent<UILabel>().text);
		Assert.Empty(EngineHost.loggedErrors);
	}

	// Friends best at 300 and 100; a game of 500 (a row of ten popped, then no moves) passes both: after the result the boast
	// names the friend now second, and the week score reached the server.
	[Fact]
	public void PassingAFriendInAGameOpensTheBoastAfterTheResult()
	{
		string annId = Play("a");
		DataStorageManager.instance.SaveString("MaxScore", "300");
		EngineHost.Wait(1f);
		string bobId = Play("b");
		DataStorageManager.instance.SaveString("MaxScore", "100");
		EngineHost.Wait(1f);
		Play("c");
		AddFriend(annId, "Ann");
		AddFriend(bobId, "Bob");
		PlayerPrefs.SetString("TutorialSkip", "Yes");
		GameManager.instance.gameMode = GameMode.Simple;
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Start"));
		WaitFor(() => PSALogic.instance && PSALogic.instance.status == NorneFen.GGame.GameLogicStatus.Playing && !PSALogic.instance.gameGrid.isBusy);
		Assert.Equal("Ann", GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/Rank/Friend (0,0)").GetComponent<RankItemInGame>().friend.name);
		PSALogic logic = PSALogic.instance;
		for (int r = 0; r < 10; r++)
			for (int c = 0; c < 10; c++)
				logic.GetCellInfo(r, c).starType = r == 0 ? 3 : 1 + (r + c) % 2;
		EngineHost.Click(logic.GetCellInfo(0, 0).cell.gameObject);
		WaitFor(() => GameObject.Find("Dialog(Continue)(Clone)"));
		EngineHost.Click(GameObject.Find("Dialog(Continue)(Clone)/GiveUp"));
		WaitFor(() => Generic.topDialog is UIDlgResurrection);
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Close"));
		WaitFor(() => GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		EngineHost.Click(GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		WaitFor(() => Generic.topDialog is UIDlgBoast);
		Assert.Equal("Ann", LabelAt("Dialog(Boast)(Clone)/OtherName").text);
		EngineHost.Click(GameObject.Find("Dialog(Boast)(Clone)/Close"));
		WaitFor(() => SceneManager.GetActiveScene().name == "Main");
		Assert.Equal(500, PSADataManager.instance.gameData.stats.maxScore);
		Play("c");
		Assert.Equal(500, PSADataManager.instance.gameData.weekMaxScore);
		Assert.Empty(EngineHost.loggedErrors);
	}
}
