/*
 * Drives two or three players through the game against the in-process server. Each Play call
 * starts the program on that player's data folder and signs in through "QQLogin", so the player
 * signed in last is the one on screen. A player's best score is written with DataStorageManager
 * and given a second to reach the server before the next player starts, which is how friends get
 * their ranking scores. The tests then click through the ranking rows found by Row, the mailbox
 * and the boast dialog. Five of the six tests also require that the engine logged no errors.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorneFen;
using NorneFen.SNS;
using NorneFen.Util;
using PopStarArcade;
using ItemManager = PopStarArcade.ItemManager;
using Xunit;

// The QQ sign-in (its stand-in, the Title's QQ Login, PSA_SELF_ID) and what friends do together, against the game server
// stand-in started in-process.
public class FriendsTests : ServerTest
{
	// The program started on the player's own data folder: Title resumes the last login, or signs in with QQ as the player.
	void Play(string player) { Play(player, "QQLogin"); }

	/// <summary>
	/// Finds a child of one ranking row: the row index is the first number in the "Friend (i,0)"
	/// name, and path is the child under it. GameObject.Find returns null for a missing or inactive
	/// object, so a missing row shows up as null in the Self check.
	/// </summary>
	static GameObject Row(int index, string path)
	{
		return GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (" + index + ",0)/" + path);
	}

	/// <summary>
	/// Throws if the object is missing or has no UILabel, so a wrong path fails the test at this
	/// call.
	/// </summary>
	static string Text(GameObject label)
	{
		return label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void TwoQQPlayersAreFriendsInTheRankingAndAHeartReachesTheFriendsMailbox()
	{
		// Test1 signs in first so it exists on the server, then saves 700 as its best; the
		// one-second wait lets that save reach the server before Test2 starts.
		Play("Test1");
		DataStorageManager.instance.SaveString("MaxScore", "700");
		EngineHost.Wait(1f);
		Play("Test2");
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.Equal("Test2", SNSManager.instance.selfId);
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		// Test1's 700 ranks above Test2's own row, so friend row 0 is Test1 and row 1 carries the
		// Self marker.
		Assert.Equal("Test1", Text(Row(0, "Name")));
		Assert.Equal("700", Text(Row(0, "Score")));
		Assert.NotNull(Row(1, "Self"));
		// Sends a heart from Test1's AppFriend row; the wait lets the send finish before the
		// program restarts as Test1.
		EngineHost.Click(Row(0, "AppFriend/Heart"));
		EngineHost.Wait(1f);

		Play("Test1");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		GameObject mail = GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)");
		// The first mail's item sprite must be the sprite that the list item names for hearts,
		// which shows that the heart arrived.
		Assert.Equal(mail.GetComponent<PopStarArcade.UIMailListItem>().heartSpriteName, GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Item").GetComponent<UISprite>().spriteName);
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void AnInvitationCountsDownToTheNextAndStillDoesAfterARestart()
	{
		Play("Test2");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		// Row 30 holds Test31, a friend shown under NoAppFriend, so its button is Invite rather
		// than Heart or Mail.
		Assert.Equal("Test31", Text(Row(30, "Name")));
		EngineHost.Click(Row(30, "NoAppFriend/Invite"));
		EngineHost.Wait(1f);
		Assert.Equal("The invitation was sent.", Text(GameObject.Find("Dialog(Common)(Clone)/Text")));
		// Once the invitation is sent, the row's Time label starts counting down from 23:59.
		Assert.StartsWith("23:59:", Text(Row(30, "Time")));

		// After restarting as Test2, the countdown must come back with the program: the invited
		// row's button stays off and its time still reads 23:5x, while row 31, never invited,
		// keeps its button enabled.
		Play("Test2");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Wait(1f);
		Assert.False(Row(30, "NoAppFriend/Invite").GetComponent<UIButton>().isEnabled);
		Assert.StartsWith("23:5", GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (30,0)").GetComponent<RankItem>().labelTime.text);
		Assert.True(Row(31, "NoAppFriend/Invite").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void TheLobbyShowsTheQQLoginAndLogoutSignsOutToTheTitleWhereGuestStillWorks()
	{
		Play("Test1");
		// A QQLogin session shows "QQ Login" in the lobby; after the guest sign-in below, the same
		// label is empty.
		Assert.Equal("QQ Login", GameObject.Find("UI Root(2D)/Lobby/LoginType").GetComponent<UILabel>().text);
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Option"));
		EngineHost.Frame();
		// LogOut in the options returns to Title and clears isLoggedIn.
		EngineHost.Click(GameObject.Find("Dialog(Option)(Clone)/SNS/LogOut"));
		EngineHost.Wait(1f);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.False(LoginManager.instance.isLoggedIn);

		// The guest sign-in still works after logging out, and guest ids start with "Dummy_".
		EngineHost.Click(GameObject.Find("UI Root(2D)/Login/Guest"));
		EngineHost.Wait(1f);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.StartsWith("Dummy_", SNSManager.instance.selfId);
		Assert.Equal("", GameObject.Find("UI Root(2D)/Lobby/LoginType").GetComponent<UILabel>().text);
		Assert.Equal(new string[0], EngineHost.loggedErrors);
	}

	[Fact]
	public void AMailTypedToAFriendInTheRankingIsReadAndReceivedInTheFriendsMailbox()
	{
		Play("Test1");
		DataStorageManager.instance.SaveString("MaxScore", "700");
		EngineHost.Wait(1f);
		Play("Test2");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		// Mail on Test1's row opens the compose dialog as the top dialog, addressed to Test1.
		EngineHost.Click(Row(0, "AppFriend/Mail"));
		EngineHost.Frame();
		var newMail = (UIDlgNewMail)Generic.topDialog;
		Assert.Equal("Test1", newMail.labelRecipient.text);
		GameObject.Find("Dialog(NewMail)(Clone)/Message").GetComponent<UIInput>().value = "Hello";
		EngineHost.Click(GameObject.Find("Dialog(NewMail)(Clone)/Send"));
		EngineHost.Wait(1f);
		// Sending closes the compose dialog and turns that row's Mail button off.
		Assert.True(newMail.closeCalled);
		Assert.False(Row(0, "AppFriend/Mail").GetComponent<UIButton>().isEnabled);

		Play("Test1");
		// The heart count is read before the mail is taken, so the +1 below is relative to
		// whatever Test1 already had.
		int hearts = ItemManager.instance.heartItem.itemCount;
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		Assert.Equal("Hello", Text(GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Message")));
		EngineHost.Click(GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)"));
		EngineHost.Frame();
		Assert.Equal("Hello", Text(GameObject.Find("Dialog(ReadMail)(Clone)/Message")));
		// Button1 of the read dialog takes the mail's item, one heart, and closes the dialog.
		EngineHost.Click(GameObject.Find("Dialog(ReadMail)(Clone)/Button1"));
		EngineHost.Wait(1f);
		Assert.Equal(hearts + 1, ItemManager.instance.heartItem.itemCount);
		Assert.Null(GameObject.Find("Dialog(ReadMail)(Clone)"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	// A friend's coins and heart: each flies from its mail's item to the lobby's count, which steps up when it lands.
	[Fact]
	public void ReceivedCoinsAndHeartFlyToTheLobbysCountsWhichKeepThem()
	{
		// Test1 signs in once, with no score, so that Test2 finds it as an AppFriend at ranking
		// row 1.
		Play("Test1");
		Play("Test2");
		ItemManager.instance.coinItem.itemCount = 50;
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		EngineHost.Click(Row(1, "AppFriend/Heart"));
		EngineHost.Wait(1f);
		EngineHost.Click(Row(1, "AppFriend/Mail"));
		EngineHost.Frame();
		// HeartOrCoin switches this second mail's attachment to coins, so Test1 gets one heart
		// mail and one coin mail.
		EngineHost.Click(GameObject.Find("Dialog(NewMail)(Clone)/Item/HeartOrCoin"));
		EngineHost.Click(GameObject.Find("Dialog(NewMail)(Clone)/Send"));
		EngineHost.Wait(1f);

		Play("Test1");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		// Both mails come in the same second, in either order.
		for (int i = 0; i < 2; i++)
		{
			GameObject mail = GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (" + i + ",0)");
			// A mail counts as the heart one when its first item sprite is "Button_Heart_Take";
			// this picks which lobby counter and item slot to watch.
			bool heart = mail.GetComponent<PopStarArcade.UIMailListItem>().spriteItem[0].spriteName == "Button_Heart_Take";
			GameObject label = GameObject.Find("UI Root(2D)/Lobby/" + (heart ? "Hearts" : "Coins") + "/Count");
			ItemSlot item = heart ? ItemManager.instance.heartItem : ItemManager.instance.coinItem;
			Assert.Equal("0", Text(label));
			EngineHost.Click(mail);
			EngineHost.Frame();
			EngineHost.Click(GameObject.Find("Dialog(ReadMail)(Clone)/Button1"));
			// The item count rises as soon as the mail is taken, but the label must still read 0.
			// It steps up only when the flying icon lands, about a second later, to 1 heart or 10
			// coins.
			WaitFor(() => item.itemCount > 0);
			Assert.Equal("0", Text(label));
			EngineHost.Wait(1f);
			Assert.Equal(heart ? "1" : "10", Text(label));
		}
		// After a restart the hearts counter still shows 1, so the received heart was kept.
		Play("Test1");
		Assert.Equal("1", Text(GameObject.Find("UI Root(2D)/Lobby/Hearts/Count")));
		Assert.Empty(EngineHost.loggedErrors);
	}

	// Friends best at 300 and 100; a game of 500 (a row of ten popped, then no moves) passes both: after the result a boast
	// for each place gained, the lower friend first, and the week score reached the server.
	[Fact]
	public void PassingAFriendInAGameOpensTheBoastAfterTheResult()
	{
		Play("Test1");
		// Test1 saves a best of 300 and Test3 a best of 100, each given a second to reach the
		// server.
		DataStorageManager.instance.SaveString("MaxScore", "300");
		EngineHost.Wait(1f);
		Play("Test3");
		DataStorageManager.instance.SaveString("MaxScore", "100");
		EngineHost.Wait(1f);
		Play("Test2");
		// Skips the tutorial and plays Simple mode so that the stage starts straight away.
		PlayerPrefs.SetString("TutorialSkip", "Yes");
		GameManager.instance.gameMode = GameMode.Simple;
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Start"));
		WaitFor(() => PSALogic.instance && PSALogic.instance.status == NorneFen.GGame.GameLogicStatus.Playing && !PSALogic.instance.gameGrid.isBusy);
		// The in-game rank strip lists Test1 (300) first and places Test2 at index 2, below both
		// friends.
		Assert.Equal("Test1", GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/Rank/Friend (0,0)").GetComponent<RankItemInGame>().friend.name);
		RankInGame rank = GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/Rank").GetComponent<RankInGame>();
		Assert.Equal(2, rank.selfIndex);
		ServicesTests.MissTheStage(PSALogic.instance);
		// After the missed stage, Test2's 500 moves it to index 0 of the strip.
		Assert.Equal(0, rank.selfIndex);
		Assert.Equal("Test2", rank.GetItem(0, 0).GetComponent<RankItemInGame>().friend.id);
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Close"));
		WaitFor(() => GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		EngineHost.Click(GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		// Expects one boast for each friend passed, Test3 (100) before Test1 (300); each boast is
		// closed before the test waits for the next.
		foreach (string passed in new[] { "Test3", "Test1" })
		{
			WaitFor(() => Generic.topDialog is UIDlgBoast);
			Assert.Equal(passed, Text(GameObject.Find("Dialog(Boast)(Clone)/OtherName")));
			EngineHost.Click(GameObject.Find("Dialog(Boast)(Clone)/Close"));
			EngineHost.Frame();
		}
		WaitFor(() => SceneManager.GetActiveScene().name == "Main");
		// The 500 is the local best, and after a restart it also comes back as the week score.
		Assert.Equal(500, PSADataManager.instance.gameData.stats.maxScore);
		Play("Test2");
		Assert.Equal(500, PSADataManager.instance.gameData.weekMaxScore);
		Assert.Empty(EngineHost.loggedErrors);
	}
}
