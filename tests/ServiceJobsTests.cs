using System.Linq;
using NorneFen.GGame;
using NorneFen.Util;
using PopStarArcade;
using Teldafen;
using Teldafen.Services;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The services' jobs on their stand-ins: the rewarded video, the Facebook sign-in dialog, the Game Center leaderboard.
public class ServiceJobsTests : EngineTest
{
	static string videoLabel { get { return GameObject.Find("Dialog(Resurrection)(Clone)/VideoLabel").GetComponent<UILabel>().text; } }

	// A row of one colour over a board without other moves: the row is popped (500), the target is missed and the
	// continue offer given up.
	static void MissTheStage(PSALogic logic)
	{
		for (int r = 0; r < 10; r++)
			for (int c = 0; c < 10; c++)
				logic.GetCellInfo(r, c).starType = r == 0 ? 3 : 1 + (r + c) % 2;
		EngineHost.Click(logic.GetCellInfo(0, 0).cell.gameObject);
		WaitFor(() => GameObject.Find("Dialog(Continue)(Clone)"));
		EngineHost.Click(GameObject.Find("Dialog(Continue)(Clone)/GiveUp"));
		WaitFor(() => Generic.topDialog is UIDlgResurrection);
		EngineHost.Frame();
	}

	[Fact]
	public void AWatchedVideoReplaysTheMissedStageFromItsStartScoreAndTheDialogThenOffersOneLess()
	{
		PSALogic logic = GamePlayTests.StartStage();
		MissTheStage(logic);
		Assert.Equal(500, logic.gameFactors.score);
		Assert.Equal("5 Free Remaining", videoLabel);
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Video"));
		WaitFor(() => logic.status == GameLogicStatus.Playing && !logic.gameGrid.isBusy);
		Assert.Equal(0, logic.gameFactors.score);
		Assert.Equal(1, StageLogic.instance.stage);

		MissTheStage(logic);
		Assert.Equal("4 Free Remaining", videoLabel);
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void TheLobbysFacebookDialogSignsInShowingTheUsersNameAndPictureAndSignsOut()
	{
		LoadScene("Title");
		LoadScene("Main");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Facebook"));
		EngineHost.Frame();
		Assert.Null(GameObject.Find("Dialog(Social)(Clone)/LoggedIn"));
		EngineHost.Click(GameObject.Find("Dialog(Social)(Clone)/LoggedOut/Login"));
		EngineHost.Frame();
		Assert.Equal("Stand-in User", GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Name").GetComponent<UILabel>().text);
		Assert.Equal(128, GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Picture").GetComponent<UITexture>().mainTexture.width);

		EngineHost.Click(GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Logout"));
		Assert.Null(GameObject.Find("Dialog(Social)(Clone)/LoggedIn"));
		Assert.NotNull(GameObject.Find("Dialog(Social)(Clone)/LoggedOut/Login"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void TheStacksGameCenterServiceRecordsAReportedScoreAndReadsItBack()
	{
		LoadScene("Title");
		ILeaderboardService leaderboards = TeldafenServiceStack.instance.GetService<UnitySocialService>();
		bool reported = false;
		leaderboards.ReportScore(1500, "BestScore", ok => reported = ok);
		IScore[] scores = null;
		leaderboards.GetLeaderboard("BestScore", loaded => scores = loaded);
		Assert.True(reported);
		Assert.Equal(1500, scores.Single().value);
	}
}
