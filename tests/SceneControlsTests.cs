/*
 * Checks the controls of the lobby and the game screen by clicking them through their hierarchy
 * paths, reusing the GamePlayTests helpers to start a stage, set a board, tap and settle. Popped
 * gives a stage with one 500-point pop made, so resuming, retrying and giving up can be told apart
 * by the score and the board. Item counts are set directly to put the player just below or at what
 * an action needs, and the shown prices, counts and dialog texts are compared with fixed values.
 */
using System.Linq;
using NorneFen;
using NorneFen.FX;
using NorneFen.GGame;
using NorneFen.UI;
using NorneFen.Util;
using PopStarArcade;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using UIManager = PopStarArcade.UIManager;
using ItemManager = PopStarArcade.ItemManager;

// The scenes' own controls: the game's option, save and retry buttons, the coin count, the lobby's coin packs,
// the loading tips, the dialogs' fixed texts and the admin panel.
public class SceneControlsTests : EngineTest
{
	static void Click(string path)
	{
		EngineHost.Click(GameObject.Find(path));
	}

	static void ClickTop(string name)
	{
		Click("UI Root(2D)/Panel (Main)/Anchor (Top)/" + name);
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// A stage with a first pop made (500 points).
	static PSALogic Popped()
	{
		// Column 0 is all 3s over a checker board, so tapping (4,0) pops ten stars for 5×10×10 =
		// 500.
		PSALogic logic = GamePlayTests.StartStage();
		GamePlayTests.SetBoard(logic, (r, c) => c == 0 ? '3' : GamePlayTests.Checker(r, c));
		GamePlayTests.Settle(logic);
		GamePlayTests.Tap(logic, 4, 0);
		GamePlayTests.Settle(logic);
		return logic;
	}

	[Fact]
	public void TheOptionsResumeTheGameOrLeaveItForTheLobbyWhoseStartResumesIt()
	{
		PSALogic logic = Popped();
		string board = GamePlayTests.Rows(logic);
		ClickTop("Option");
		UIDlgOption option = Assert.IsType<UIDlgOption>(Generic.topDialog);
		Assert.True(option.objectInGame.activeSelf);
		// Resume closes the options and leaves the stage running.
		Click("Dialog(Option)(Clone)/Resume");
		Assert.Null(Generic.topDialog);

		ClickTop("Option");
		// MainMenu leaves for the lobby; the lobby's Start then offers Resume, which brings back
		// the same board and score.
		Click("Dialog(Option)(Clone)/InGame/MainMenu");
		WaitFor(() => SceneManager.GetActiveScene().name == "Main");
		Click("UI Root(2D)/Lobby/Start");
		GamePlayTests.Choose("Resume");
		logic = GamePlayTests.Playing();
		Assert.Equal(board, GamePlayTests.Rows(logic));
		Assert.Equal(500, logic.gameFactors.score);
	}

	[Fact]
	public void GivingUpAsksAndYesShowsTheResultLeavesNothingToResumeAndLetsBigPopsAddWeather()
	{
		PSALogic logic = Popped();
		ClickTop("Option");
		Click("Dialog(Option)(Clone)/InGame/Giveup");
		// No returns to the options with the game still Playing and UseWeather unset; Yes stores
		// "No" for UseWeather and goes on to the result.
		GamePlayTests.Choose("No");
		EngineHost.Frame();
		Assert.IsType<UIDlgOption>(Generic.topDialog);
		Assert.Equal(GameLogicStatus.Playing, logic.status);
		Assert.Equal("", PlayerPrefs.GetString("UseWeather"));
		Click("Dialog(Option)(Clone)/InGame/Giveup");
		GamePlayTests.Choose("Yes");
		Assert.Equal("No", PlayerPrefs.GetString("UseWeather"));
		WaitFor(() => GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		Click("Dialog(GameResult)(Clone)/Result/Close");
		WaitFor(() => SceneManager.GetActiveScene().name == "Main");
		Click("UI Root(2D)/Lobby/Start");
		WaitFor(() => PSALogic.instance);
		logic = GamePlayTests.Playing();
		// After giving up, Start begins a new game with no resume choice and a score of 0.
		Assert.Null(Object.FindObjectOfType<UIDlgActionList>());
		Assert.Equal(0, logic.gameFactors.score);
	}

	[Fact]
	public void TheRetryButtonSpendsARetryToReplayTheStageFromItsStartScore()
	{
		PSALogic logic = Popped();
		ClickTop("Retry");
		// Cancel does nothing. OK with no retry item opens the item dialog and keeps the 500; with
		// one retry, OK uses it, resets the score to 0 and replays stage 1.
		GamePlayTests.Choose("Cancel");
		ClickTop("Retry");
		GamePlayTests.Choose("OK");
		Assert.IsType<UIDlgUseItem>(Generic.topDialog);
		Assert.Equal(500, logic.gameFactors.score);
		ItemManager.instance.retryItem.itemCount = 1;
		GamePlayTests.Choose("OK");
		Assert.Equal(0, logic.gameFactors.score);
		Assert.Equal(0, ItemManager.instance.retryItem.itemCount);
		GamePlayTests.Playing();
		Assert.Equal("1", GamePlayTests.Label("Stage"));
	}

	[Fact]
	public void TheCoinCountShowsEarnedAndSpentCoinsInTheLobbyAndInAGame()
	{
		PlayerPrefs.SetString("TutorialSkip", "Yes");
		LoadScene("Title");
		LoadScene("Main");
		Assert.Equal("0", Text("UI Root(2D)/Lobby/Coins/Count"));
		// The lobby count follows SetPlayerCoins and carries into the game; the coin dialog's
		// ValueBundle leaves the game's count at 0.
		InventoryManager.instance.SetPlayerCoins(60);
		Assert.Equal("60", Text("UI Root(2D)/Lobby/Coins/Count"));
		Click("UI Root(2D)/Lobby/Start");
		WaitFor(() => PSALogic.instance);
		GamePlayTests.Playing();
		Assert.Equal("60", GamePlayTests.Label("Coins/Count"));
		Click("Item.Inventory/UIInventoryItem (0,1)");
		Click("Dialog(PurchaseCoin)(Clone)/ValueBundle");
		Assert.Equal("0", GamePlayTests.Label("Coins/Count"));
	}

	[Fact]
	public void ACancelledHammerGoesBackAndAnItemClickThatOpensTheShopLeavesBackWorkingInTheLobby()
	{
		GamePlayTests.StartStage();
		// With one hammer, the first click on slot (0,1) takes it for use and the second click
		// cancels and returns it; slot (0,2) opens the coin shop.
		InventoryManager.instance.SetPlayerHammers(1);
		Click("Item.Inventory/UIInventoryItem (0,1)");
		Assert.Equal(0, InventoryManager.instance.GetPlayerHammers());
		Click("Item.Inventory/UIInventoryItem (0,1)");
		Assert.Equal(1, InventoryManager.instance.GetPlayerHammers());
		Click("Item.Inventory/UIInventoryItem (0,2)");
		Click("Dialog(PurchaseCoin)(Clone)/Close");
		ClickTop("Option");
		Click("Dialog(Option)(Clone)/InGame/MainMenu");
		WaitFor(() => SceneManager.GetActiveScene().name == "Main");
		// Back (Escape) in the lobby must still open a common dialog after the shop was opened and
		// closed during the game.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.IsType<UIDlgCommon>(Generic.topDialog);
	}

	[Fact]
	public void TheLowQualityOptionDropsTheSlotSparklesGlow()
	{
		GamePlayTests.StartStage();
		// Found while still active, since GameObject.Find skips inactive objects; the same
		// reference is then checked after each quality switch.
		GameObject glow = GameObject.Find("UIInventoryItem (0,2)/Sprite (Icon)/Item_Coin_UI/Glow");
		ClickTop("Option");
		EngineHost.Frame();
		Click("Dialog(Option)(Clone)/QualityLow");
		Assert.False(glow.activeSelf);
		Click("Dialog(Option)(Clone)/QualityHigh");
		Assert.True(glow.activeSelf);
	}

	[Fact]
	public void ALobbyButtonPlaysItsClickSoundOnTheUISource()
	{
		LoadScene("Title");
		LoadScene("Main");
		// A lobby button click must add one AudioSource to the SoundManager for its sound.
		int sources = SoundManager.instance.GetComponents<AudioSource>().Length;
		Click("UI Root(2D)/Lobby/Option");
		Assert.Equal(sources + 1, SoundManager.instance.GetComponents<AudioSource>().Length);
	}

	[Fact]
	public void TheLobbyShopListsTheCoinPacksAtTheirStorePricesAndTheUnpaidStoreGrantsNoCoins()
	{
		LoadScene("Title");
		LoadScene("Main");
		Click("UI Root(2D)/Lobby/Coins/Shop");
		EngineHost.Frame();
		UIDlgPurchaseButton[] packs = Object.FindObjectsOfType<UIDlgPurchaseButton>();
		// Three packs of 100, 300 and 700 coins, each priced "$0.01"; buying the first closes the
		// shop without adding coins.
		Assert.Equal(new[] { "100", "300", "700" }, packs.Select(p => p.labelCount.text));
		Assert.All(packs, p => Assert.Equal("$0.01", p.price));
		EngineHost.Click(packs[0].gameObject);
		EngineHost.Wait(1f);
		Assert.Null(Generic.topDialog);
		Assert.Equal(0, ItemManager.instance.coinItem.itemCount);
	}

	[Fact]
	public void TheLoadingDialogShowsATip()
	{
		LoadScene("Title");
		UIManager.instance.StartLoadingScene();
		// After 1.5 seconds, the loading dialog's tip must be one of the localized texts Tips/1 to
		// Tips/4.
		EngineHost.Wait(1.5f);
		Assert.Contains(Text("Dialog(Loading)(Clone)/Tips"), Enumerable.Range(1, 4).Select(i => LocalizationManager.instance.Get("Tips/" + i)));
	}

	[Fact]
	public void TheOptionNoticesAndNewMailDialogsShowTheirTitlesAndClose()
	{
		LoadScene("Title");
		LoadScene("Main");
		// Each pair is a lobby button and the title its dialog must show. The mailbox needs
		// SendToCS to open the NewMail dialog, and all dialogs are closed, with a frame run,
		// before the next button.
		foreach (string[] open in new[] { new[] { "Option", "Options" }, new[] { "Notices", "Notices" }, new[] { "Mailbox", "New Mail" } })
		{
			Click("UI Root(2D)/Lobby/" + open[0]);
			if (open[0] == "Mailbox")
				Click("Dialog(Mailbox)(Clone)/SendToCS");
			EngineHost.Frame();
			UIDlgCommon dialog = GameObject.Find("Dialog(" + (open[0] == "Mailbox" ? "NewMail" : open[0]) + ")(Clone)").GetComponent<UIDlgCommon>();
			Assert.Equal(open[1], dialog.labelTitle.text);
			Assert.Equal("Close", dialog.closeButton.GetComponent<UIDialogButton>().label.text);
			UIManager.instance.CloseAllDialogs();
			EngineHost.Frame();
		}
	}

	[Fact]
	public void TheAdminPanelTurnsSelectedStarsToLettersFlipsRainAndSnowAndSetsTheStage()
	{
		// Double-click mode, so tapping (9,0) only selects the pair of 3s in column 0. The admin
		// Letter button turns both selected cells into letters, Weather turns the Rain cell at
		// (0,9) into Snow, and Stage jumps to 10.
		PSALogic logic = GamePlayTests.StartStage(1);
		GamePlayTests.SetBoard(logic, (r, c) => c == 0 && r >= 8 ? '3' : GamePlayTests.Checker(r, c));
		logic.GetCellInfo(0, 9).cellType = GameCellType.Weather;
		logic.GetCellInfo(0, 9).weather = WeatherEffect.Rain;
		GamePlayTests.Settle(logic);
		GamePlayTests.Tap(logic, 9, 0);
		Click("UI Root(2D)/Panel (Main)/Admin/Letter");
		Assert.Equal(GameCellType.Letter, logic.GetCellInfo(8, 0).cellType);
		Assert.Equal(GameCellType.Letter, logic.GetCellInfo(9, 0).cellType);
		Click("UI Root(2D)/Panel (Main)/Admin/Weather");
		Assert.Equal(WeatherEffect.Snow, logic.GetCellInfo(0, 9).weather);
		Click("UI Root(2D)/Panel (Main)/Admin/Stage");
		Assert.Equal("10", GamePlayTests.Label("Stage"));
	}
}
