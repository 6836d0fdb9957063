/*
 * Drives the shop, the item bar, rewarded videos, Facebook, Game Center and ad readiness by
 * loading scenes and clicking named UI objects, then checks coin counts, slot labels, the top
 * dialog and logged errors. OpenResurrection and MissTheStage set up a lost stage. They overwrite
 * the 10×10 board so that one group is the only move, then give up the continue offer, which
 * leaves the resurrection dialog on top. Several tests start from that state. Generic.topDialog is
 * read throughout as the dialog currently on top of the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;
using NorneFen.GGame;
using NorneFen.Util;
using PopStarArcade;
using Teldafen;
using Teldafen.Services;
using Teldafen.Services.Data;
using Xunit;

public class ServicesTests : EngineTest
{
	/// <summary>
	/// Reads the live count of the coin item, so the asserts see what the inventory holds in memory
	/// right now.
	/// </summary>
	static int coins { get { return ItemManager.instance.coinItem.itemCount; } }

	[Fact]
	public void WithoutRetriesTheShopSellsABundleForCoinsAndTooFewCoinsKeepItOpen()
	{
		OpenResurrection();
		// Set after the stage is lost, so the Retry click below finds no retries and opens the
		// coin shop with exactly 40 coins.
		InventoryManager.instance.SetPlayerCoins(40);
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Retry"));
		UIDlgPurchaseCoin shop = Generic.topDialog as UIDlgPurchaseCoin;
		Assert.NotNull(shop);
		EngineHost.Frame();
		// With 40 coins this bundle is not bought: the same shop stays on top and the count is
		// unchanged.
		EngineHost.Click(GameObject.Find("Dialog(PurchaseCoin)(Clone)/ValueBundle"));
		Assert.Same(shop, Generic.topDialog);
		Assert.Equal(40, coins);

		EngineHost.Click(GameObject.Find("Dialog(PurchaseCoin)(Clone)/RetryBundle"));
		// The retry bundle is bought, so 40 − 10 = 30 coins were spent, one retry was granted, and
		// the shop returned to the resurrection dialog.
		Assert.Equal(10, coins);
		Assert.Equal(1, InventoryManager.instance.GetPlayerRetries());
		Assert.True(Generic.topDialog is UIDlgResurrection);
		// Using the bought retry spends it and closes every dialog, so the stage resumes.
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Retry"));
		Assert.Equal(0, InventoryManager.instance.GetPlayerRetries());
		Assert.Null(Generic.topDialog);
	}

	[Fact]
	public void ACoinPackFromTheLobbyShopIsGrantedWhenTheStorePays()
	{
		LoadScene("Title");
		LoadScene("Main");
		// Arranges for the store to pay the next purchase, so the click below ends in a grant.
		UnityPurchasing.PayNextPurchase();
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Coins/Shop"));
		EngineHost.Frame();
		// Index 1 is the second purchase button in FindObjectsOfType order.
		EngineHost.Click(UnityEngine.Object.FindObjectsOfType<UIDlgPurchaseButton>()[1].gameObject);
		EngineHost.Frame();
		Assert.Equal(300, coins);
		// The grant is also written to PlayerPrefs under "Item/Coin", so it is saved as well as
		// held in memory.
		Assert.Equal(300, PlayerPrefs.GetInt("Item/Coin"));
	}

	// A stage from the lobby, then missed: the resurrection dialog.
	static PSALogic OpenResurrection()
	{
		PSALogic logic = GamePlayTests.StartStage();
		MissTheStage(logic);
		return logic;
	}

	// A row of one colour over a board without other moves: the row is popped (500), the target is missed and the
	// continue offer given up.
	internal static void MissTheStage(PSALogic logic)
	{
		// Row 0 is all type 3. Rows 1–9 alternate types 1 and 2 by (r + c) % 2, so no two
		// side-by-side or stacked cells below row 0 match, and row 0's ten cells form the only
		// group.
		for (int r = 0; r < 10; r++)
			for (int c = 0; c < 10; c++)
				logic.GetCellInfo(r, c).starType = r == 0 ? 3 : 1 + (r + c) % 2;
		// Clicking one cell of row 0 pops it for the 500 that the video test asserts.
		EngineHost.Click(logic.GetCellInfo(0, 0).cell.gameObject);
		WaitFor(() => GameObject.Find("Dialog(Continue)(Clone)"));
		EngineHost.Click(GameObject.Find("Dialog(Continue)(Clone)/GiveUp"));
		// Waits for the resurrection dialog itself, because giving up does not put it on top
		// within the same frame.
		WaitFor(() => Generic.topDialog is UIDlgResurrection);
		EngineHost.Frame();
	}

	/// <summary>
	/// Slot columns sit in row 0 of the inventory bar: column 1 is used for the hammer and column 2
	/// for the brush.
	/// </summary>
	static GameObject slot(int column) { return GameObject.Find("Item.Inventory/UIInventoryItem (0," + column + ")"); }

	[Fact]
	public void AHammerFromTheBarPopsTheCursorCellAndWithoutStockTheShopSellsItemsThatSparkleOnTheirSlots()
	{
		LoadScene("Title");
		LoadScene("GamePlay");
		PSALogic logic = PSALogic.instance;
		// Waits until the board is playing and idle, so the clicks below act on a settled grid.
		WaitFor(() => logic.status == GameLogicStatus.Playing && !logic.gameGrid.isBusy);
		InventoryManager.instance.SetPlayerCoins(60);
		// With no hammer in stock, the slot opens the coin shop instead of a cursor.
		EngineHost.Click(slot(1));
		Assert.True(Generic.topDialog is UIDlgPurchaseCoin);
		EngineHost.Click(GameObject.Find("Dialog(PurchaseCoin)(Clone)/ValueBundle"));
		EngineHost.Wait(1f);
		// Buying the bundle makes the coin particle play on all three slots, 0 to 2.
		for (int i = 0; i < 3; i++)
			Assert.True(GameObject.Find("UIInventoryItem (0," + i + ")/Sprite (Icon)/Item_Coin_UI").GetComponent<ParticleSystem>().isPlaying);

		// With stock now present, the same slot gives a cell cursor instead of the shop.
		EngineHost.Click(slot(1));
		PSACellCursor cursor = UIItemInventory.GetCursor();
		Assert.Equal("1", GameObject.Find("UIInventoryItem (0,1)/Label (Count)").GetComponent<UILabel>().text);
		EngineHost.Click(logic.GetCellInfo(cursor.row, cursor.column).cell.gameObject);
		EngineHost.Frame();
		WaitFor(() => !logic.isPopping && !logic.gameGrid.isBusy);
		Assert.Null(UIItemInventory.GetCursor());
		// The board holds 10 × 10 = 100 cells, so 99 non-empty cells means the hammer removed
		// exactly one.
		Assert.Equal(99, logic.gameGrid.dataArray.Cast<PSACellInfo>().Count(c => !c.isEmpty));
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void PaintFromTheBarRecoloursTheCursorCellWithTheChosenColourAndSpendsABrush()
	{
		LoadScene("Title");
		LoadScene("GamePlay");
		PSALogic logic = PSALogic.instance;
		WaitFor(() => logic.status == GameLogicStatus.Playing && !logic.gameGrid.isBusy);
		InventoryManager.instance.SetPlayerCoins(60);
		EngineHost.Click(slot(2));
		EngineHost.Click(GameObject.Find("Dialog(PurchaseCoin)(Clone)/ValueBundle"));
		EngineHost.Wait(1f);
		EngineHost.Click(slot(2));
		PSACellInfo cell = logic.GetCellInfo(UIItemInventory.GetCursor().row, UIItemInventory.GetCursor().column);
		GameObject colour = GameObject.Find("UI Root(2D)/Dialog(Painter)/Dlg/Colour1");
		// The array position of the sprite name is the star type: "" fills index 0, so block_blue
		// is 1 and block_yellow is 5; a name not in the array gives −1.
		int chosen = Array.IndexOf(new[] { "", "block_blue", "block_green", "block_purple", "block_red", "block_yellow" }, colour.GetComponent<UISprite>().spriteName);
		// Guarantees that the recolour is visible, since painting a cell its own colour would
		// prove nothing.
		Assert.NotEqual(cell.starType, chosen);
		EngineHost.Click(colour);
		EngineHost.Wait(1f);
		Assert.Equal(chosen, cell.starType);
		Assert.True(UIItemInventory.GetCursor() == null);
		// The count label drops to "1" after one brush is spent.
		Assert.Equal("1", GameObject.Find("UIInventoryItem (0,2)/Label (Count)").GetComponent<UILabel>().text);
		Assert.Empty(EngineHost.loggedErrors);
	}

	static string videoLabel { get { return GameObject.Find("Dialog(Resurrection)(Clone)/VideoLabel").GetComponent<UILabel>().text; } }

	static void ClickVideo()
	{
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Video"));
		EngineHost.Frame();
	}

	[Fact]
	public void AWatchedVideoReplaysTheMissedStageFromItsStartScoreAndTheDialogThenOffersOneLess()
	{
		PSALogic logic = OpenResurrection();
		// The 500 comes from the row of ten popped in MissTheStage.
		Assert.Equal(500, logic.gameFactors.score);
		// A fresh day starts with five free videos.
		Assert.Equal("5 Free Remaining", videoLabel);
		ClickVideo();
		WaitFor(() => logic.status == GameLogicStatus.Playing && !logic.gameGrid.isBusy);
		// The replay restarts stage 1 from a score of 0, not from the 500 reached before the miss.
		Assert.Equal(0, logic.gameFactors.score);
		Assert.Equal(1, StageLogic.instance.stage);

		MissTheStage(logic);
		// Losing again shows one video fewer than before.
		Assert.Equal("4 Free Remaining", videoLabel);
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void ASkippedVideoGivesNothing()
	{
		OpenResurrection();
		// Makes the next ad end as skipped, so no reward follows.
		Advertisement.LoadAd(ShowResult.Skipped);
		ClickVideo();
		Assert.True(Generic.topDialog is UIDlgResurrection);
		// The stored count stays at 5 because a skipped video is not counted.
		Assert.Equal(5, ObscuredPrefs.GetInt("VideosLeft", 0));
	}

	[Fact]
	public void NoFreeVideoLeftTodayShowsNoAd()
	{
		// Saves today's day of the month, so the zero count set next is kept rather than refilled
		// for a new day.
		ObscuredPrefs.SetInt("DayOfMonth", DateTime.Today.Day);
		ObscuredPrefs.SetInt("VideosLeft", 0);
		OpenResurrection();
		Assert.Equal("0 Free Remaining", videoLabel);
		ClickVideo();
		Assert.True(Generic.topDialog is UIDlgResurrection);
	}

	[Fact]
	public void TheLobbysFacebookDialogSignsInShowingTheUsersNameAndPictureAndSignsOut()
	{
		LoadScene("Title");
		LoadScene("Main");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Facebook"));
		EngineHost.Frame();
		// Before sign-in only the LoggedOut branch of the dialog exists.
		Assert.Null(GameObject.Find("Dialog(Social)(Clone)/LoggedIn"));
		EngineHost.Click(GameObject.Find("Dialog(Social)(Clone)/LoggedOut/Login"));
		EngineHost.Frame();
		Assert.Equal("Stand-in User", GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Name").GetComponent<UILabel>().text);
		// The profile picture is loaded into the dialog's texture, 128 pixels wide.
		Assert.Equal(128, GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Picture").GetComponent<UITexture>().mainTexture.width);

		EngineHost.Click(GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Logout"));
		Assert.Null(GameObject.Find("Dialog(Social)(Clone)/LoggedIn"));
		Assert.NotNull(GameObject.Find("Dialog(Social)(Clone)/LoggedOut/Login"));
		Assert.Empty(EngineHost.loggedErrors);
	}

	// The SDK keeps its token across starts: a share on it, before this start's sign-in, leaves the dialog to sign in.
	[Fact]
	public void FacebookSharesNothingWithoutATokenAndAShareOnAKeptTokenLeavesTheDialogToSignIn()
	{
		LoadScene("Title");
		LoadScene("Main");
		FacebookService facebook = TeldafenServiceStack.instance.GetService<FacebookService>();
		bool? shared = null;
		facebook.ShareImage(new Texture2D(2, 2), "Stage 1", ok => shared = ok);
		// Without a token, the share answers false at once, before any sign-in.
		Assert.False(shared);
		// Signs in once so that a token exists before the restart below.
		facebook.Login((service, user, ok) => { });

		// Resetting the host and reloading the scenes acts as a new start, while the kept token
		// survives.
		EngineHost.Reset();
		Scenes.RegisterAll();
		LoadScene("Title");
		LoadScene("Main");
		TeldafenServiceStack.instance.GetService<FacebookService>().ShareImage(new Texture2D(2, 2), "Stage 1", ok => shared = ok);
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Facebook"));
		EngineHost.Frame();
		// The Login button is still present, so a share made on the kept token did not sign the
		// dialog in.
		EngineHost.Click(GameObject.Find("Dialog(Social)(Clone)/LoggedOut/Login"));
		EngineHost.Frame();
		Assert.Equal("Stand-in User", GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Name").GetComponent<UILabel>().text);
		EngineHost.Click(GameObject.Find("Dialog(Social)(Clone)/LoggedIn/Logout"));
	}

	[Fact]
	public void GameCenterAnswersAFailedSignInAndAchievementsWithoutProgressAndKeepsScoresOnTheMappedBoards()
	{
		LoadScene("Title");
		UnitySocialService social = TeldafenServiceStack.instance.GetService<UnitySocialService>();
		List<string> answers = new List<string>();
		// Makes the next sign-in fail.
		Social.RefuseSignIn();
		social.Login((service, user, ok) => answers.Add("signed in " + ok));
		social.GetAchievementByID("FirstStage", achievement => answers.Add("achievement " + (achievement == null)));
		social.GetAchievementDescriptions(descriptions => answers.Add("descriptions " + descriptions.Length));
		// All three callbacks have run by this point, in call order: a failed sign-in, a null
		// achievement and an empty description list.
		Assert.Equal(new[] { "signed in False", "achievement True", "descriptions 0" }, answers);

		// Only "Best" is mapped, to "board.best", under the service's type name; "Weekly" has no
		// mapping.
		social.leaderboardMappingDatabase = ScriptableObject.CreateInstance<IdentifierMappingDatabase>();
		social.leaderboardMappingDatabase.identifierMapping.Add(typeof(UnitySocialService).ToString(), new Dictionary<string, string> { { "Best", "board.best" } });
		int scores = 0;
		social.ReportScore(500, "Best", ok => { });
		social.ReportScore(300, "Weekly", ok => { });
		social.GetLeaderboard("Best", loaded => scores += loaded.Length);
		social.GetLeaderboard("Weekly", loaded => scores += loaded.Length);
		// The two board lookups together return 2 entries.
		Assert.Equal(2, scores);
	}

	[Fact]
	public void ARewardedAdIsReadyOnlyWhenItsOwnPlacementIs()
	{
		LoadScene("Title");
		// Marks only the "rewardedVideo" placement as not ready.
		Advertisement.Unready("rewardedVideo");
		Assert.False(TeldafenServiceStack.instance.sharedAdvertisements.IsAdReady(true));
		// IsAdReady(true) checks the rewarded placement and IsAdReady(false) checks the other one,
		// so only the first turns false.
		Assert.True(TeldafenServiceStack.instance.sharedAdvertisements.IsAdReady(false));
	}
}
