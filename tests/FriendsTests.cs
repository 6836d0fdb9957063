using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorneFen;
using NorneFen.SNS;
using PopStarArcade;
using Xunit;

// The QQ sign-in (its stand-in, the Title's QQ Login, PSA_SELF_ID) and what friends do together, against the game server
// stand-in started in-process.
public class FriendsTests : EngineTest, IDisposable
{
	readonly GameServer.Server server = GameServer.Server.Start(0);

	public FriendsTests()
	{
		Environment.SetEnvironmentVariable("PSA_GAME_URL", server.url);
	}

	void IDisposable.Dispose()
	{
		Dispose();
		server.Stop();
		Environment.SetEnvironmentVariable("PSA_SELF_ID", null);
	}

	// The program started on the player's own data folder: Title resumes the last login, or signs in with QQ as the player.
	void Play(string player)
	{
		string dir = Path.Combine(dataDir, player);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PSA_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("PSA_SELF_ID", player);
		EngineHost.Reset();
		Scenes.RegisterAll();
		LoadScene("Logo");
		EngineHost.Wait(1f);
		if (!LoginManager.instance.isLoggedIn)
		{
			EngineHost.Click(GameObject.Find("UI Root(2D)/Login/QQLogin"));
			EngineHost.Wait(1f);
		}
	}

	static GameObject Row(int index, string path)
	{
		return GameObject.Find("Dialog(Ranking)(Clone)/Rank/Friend (" + index + ",0)/" + path);
	}

	static string Text(GameObject label)
	{
		return label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void TwoQQPlayersAreFriendsInTheRankingAndAHeartReachesTheFriendsMailbox()
	{
		Play("Test1");
		DataStorageManager.instance.SaveString("MaxScore", "700");
		EngineHost.Wait(1f);
		Play("Test2");
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.Equal("Test2", SNSManager.instance.selfId);
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		Assert.Equal("Test1", Text(Row(0, "Name")));
		Assert.Equal("700", Text(Row(0, "Score")));
		Assert.NotNull(Row(1, "Self"));
		EngineHost.Click(Row(0, "AppFriend/Heart"));
		EngineHost.Wait(1f);

		Play("Test1");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Mailbox"));
		EngineHost.Wait(1f);
		GameObject mail = GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)");
		Assert.Equal(mail.GetComponent<PopStarArcade.UIMailListItem>().heartSpriteName, GameObject.Find("Dialog(Mailbox)(Clone)/MailList/Mail (0,0)/Item").GetComponent<UISprite>().spriteName);
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void AnInvitationCountsDownToTheNextAndStillDoesAfterARestart()
	{
		Play("Test2");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Ranking"));
		EngineHost.Frame();
		Assert.Equal("Test31", Text(Row(30, "Name")));
		EngineHost.Click(Row(30, "NoAppFriend/Invite"));
		EngineHost.Wait(1f);
		Assert.Equal("The invitation was sent.", Text(GameObject.Find("Dialog(Common)(Clone)/Text")));
		Assert.StartsWith("23:59:", Text(Row(30, "Time")));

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
		Assert.Equal("QQ Login", GameObject.Find("UI Root(2D)/Lobby/LoginType").GetComponent<UILabel>().text);
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Option"));
		EngineHost.Frame();
		EngineHost.Click(GameObject.Find("Dialog(Option)(Clone)/SNS/LogOut"));
		EngineHost.Wait(1f);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.False(LoginManager.instance.isLoggedIn);

		EngineHost.Click(GameObject.Find("UI Root(2D)/Login/Guest"));
		EngineHost.Wait(1f);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.StartsWith("Dummy_", SNSManager.instance.selfId);
		Assert.Equal("", GameObject.Find("UI Root(2D)/Lobby/LoginType").GetComponent<UILabel>().text);
		Assert.Equal(new string[0], EngineHost.loggedErrors);
	}
}
