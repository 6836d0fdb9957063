/*
 * Plays the puzzle stage through the real scenes. StartStage loads Title and Main, clicks Start
 * and returns the PSALogic once it waits for a tap. SetBoard then overwrites the random board with
 * a chosen pattern so pops and scores are predictable. Tap clicks a cell, Settle waits until
 * falling stars, pops and floating scores are done, and Row and Rows print the board as digits,
 * with '.' for an empty cell. Scores here follow 5×n² for a group of n stars, e.g. ten stars give
 * 500 and two give 20.
 */
using System;
using System.Linq;
using NorneFen.GGame;
using NorneFen.UI;
using NorneFen.Util;
using PopStarArcade;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GamePlayTests : EngineTest
{
	// Title, the lobby's start button, then the stage until it waits for a tap (Simple: no weather or letter cells).
	internal static PSALogic StartStage(int isSingleClick = 0, GameMode mode = GameMode.Simple)
	{
		Launch(isSingleClick, mode);
		return Playing();
	}

	/// <summary>
	/// Sets the click mode and the tutorial skip in PlayerPrefs before any scene loads, and the
	/// game mode once Title is loaded. Returns as soon as a PSALogic exists, which need not be
	/// Playing yet.
	/// </summary>
	static void Launch(int isSingleClick = 0, GameMode mode = GameMode.Simple)
	{
		PlayerPrefs.SetInt("IsSingleClick", isSingleClick);
		PlayerPrefs.SetString("TutorialSkip", "Yes");
		LoadScene("Title");
		GameManager.instance.gameMode = mode;
		LoadScene("Main");
		EngineHost.Click(GameObject.Find("UI Root(2D)/Lobby/Start"));
		WaitFor(() => PSALogic.instance);
	}

	internal static PSALogic Playing()
	{
		// Returns the current instance; after Restart this is a new one, so callers assign their
		// logic variable again.
		WaitFor(() => PSALogic.instance.status == GameLogicStatus.Playing && !PSALogic.instance.gameGrid.isBusy);
		return PSALogic.instance;
	}

	// Quits the game while it runs and starts the program again.
	static void Restart()
	{
		// Ends the running program and, after the reset, registers the scenes again before Launch.
		// Launch always uses the default single-click setting and Simple mode.
		Application.Quit();
		EngineHost.Reset();
		Scenes.RegisterAll();
		Launch();
	}

	// Clicks the dialog button with that label once it is there.
	internal static void Choose(string label)
	{
		// The lookup runs again on each call, both while waiting and for the click, because the
		// button may not exist yet when Choose is called. With two buttons of the same label, the
		// first one found is clicked.
		Func<UIDialogButton> button = () => UnityEngine.Object.FindObjectsOfType<UIDialogButton>().FirstOrDefault(b => b.label.text == label);
		WaitFor(() => button());
		EngineHost.Click(button().gameObject);
	}

	/// <summary>
	/// Alternates colours 1 and 2 like a chessboard, e.g. (0,0) is '1' and (0,1) is '2', so no two
	/// neighbouring stars match and a pure checker board has no move.
	/// </summary>
	internal static char Checker(int row, int column) { return (row + column) % 2 == 0 ? '1' : '2'; }

	// Colours the board cell by cell (digit 1..5) and lets the logic check it again.
	internal static void SetBoard(PSALogic logic, Func<int, int, char> colour)
	{
		// Every cell becomes a plain Star, which clears weather and letter types, so tests set
		// those after this call. A digit d gives starType d through d - '0'.
		for (int r = 0; r < 10; r++)
			for (int c = 0; c < 10; c++)
			{
				logic.GetCellInfo(r, c).cellType = GameCellType.Star;
				logic.GetCellInfo(r, c).starType = colour(r, c) - '0';
			}
		// Makes the logic examine the new board again; this is what ends a pure checker board that
		// has no moves.
		logic.checkGameEnd = true;
	}

	internal static string Rows(PSALogic logic)
	{
		return string.Join(",", Enumerable.Range(0, 10).Select(r => Row(logic, r)));
	}

	static string Row(PSALogic logic, int row)
	{
		// Columns run left to right, and an empty cell prints '.', e.g. "23........" is two stars
		// at the far left.
		return string.Concat(Enumerable.Range(0, 10).Select(c => logic.GetCellInfo(row, c).isEmpty ? "." : logic.GetCellInfo(row, c).starType.ToString()));
	}

	internal static void Tap(PSALogic logic, int row, int column)
	{
		EngineHost.Click(logic.GetCellInfo(row, column).cell.gameObject);
	}

	internal static void Settle(PSALogic logic)
	{
		// The frame comes first so that a pop started by the click has begun before the idle
		// check. An instanceCount of 0 means that no floating score is left.
		EngineHost.Frame();
		WaitFor(() => !logic.gameGrid.isBusy && !logic.isPopping && GameCellScore.instanceCount == 0);
	}

	internal static string Label(string name)
	{
		return GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/" + name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void NewGameShowsATenByTenBoardOfFiveColoursAndTheTarget()
	{
		// Normal mode, because Simple has no weather; a new board must have exactly one weather
		// cell and five distinct star sprites.
		PSALogic logic = StartStage(0, GameMode.Normal);
		var cells = Enumerable.Range(0, 100).Select(i => logic.GetCellInfo(i / 10, i % 10)).ToList();
		Assert.All(cells, cell => Assert.InRange(cell.starType, 1, 5));
		Assert.Single(cells, cell => cell.cellType == GameCellType.Weather);
		Assert.Equal(5, cells.Select(cell => cell.cell.cellSprite.spriteName).Distinct().Count());
		Assert.Equal("1,000", Label("Target"));
		Assert.Equal("1", Label("Stage"));
	}

	[Fact]
	public void APressPopsAGroupStarsFallEmptyColumnsCloseLeftALoneStarStays()
	{
		PSALogic logic = StartStage();
		SetBoard(logic, (r, c) => c == 0 ? '3' : c == 5 && r >= 8 ? '4' : Checker(r, c));
		Settle(logic);
		// Pops column 0's ten 3s for 5×10×10 = 500. The empty column closes left, so row 0 now
		// reads columns 1–9 of the checker pattern and column 9 is empty.
		Tap(logic, 4, 0);
		Settle(logic);
		Assert.Equal(500, logic.gameFactors.score);
		Assert.Equal("212121212.", Row(logic, 0));
		Assert.Equal("121242121.", Row(logic, 9));
		// The pair of 4s from column 5 is now in column 4. Popping it scores 5×2×2 = 20, and the
		// stars above drop two rows, which leaves rows 0 and 1 of column 4 empty.
		Tap(logic, 9, 4);
		Settle(logic);
		Assert.Equal(520, logic.gameFactors.score);
		Assert.Equal("2121.1212.", Row(logic, 0));
		Assert.Equal("121212121.", Row(logic, 9));
		// (5,0) has no neighbour of the same colour, so pressing it changes neither the score nor
		// the board.
		Tap(logic, 5, 0);
		Settle(logic);
		Assert.Equal(520, logic.gameFactors.score);
		Assert.Equal("121212121.", Row(logic, 9));
	}

	[Fact]
	public void InDoubleClickModeTheFirstPressSelectsTheSecondPops()
	{
		PSALogic logic = StartStage(1);
		SetBoard(logic, (r, c) => c == 5 && r >= 8 ? '4' : Checker(r, c));
		Settle(logic);
		// With IsSingleClick 1, the first press only selects the group. The count 2 shows on a
		// selected star, and the label gives 5×2×2 = 20 points while the score stays 0.
		Tap(logic, 9, 5);
		EngineHost.Frame();
		Assert.True(logic.GetCellInfo(8, 5).isSelected && logic.GetCellInfo(9, 5).isSelected);
		Assert.Equal("2", logic.GetCellInfo(8, 5).cell.labelText.text);
		Assert.Equal("2 stars: 20 points", logic.labelSelection.text);
		Assert.Equal(0, logic.gameFactors.score);
		Tap(logic, 8, 5);
		Settle(logic);
		Assert.Equal(20, logic.gameFactors.score);
		Assert.True(logic.GetCellInfo(0, 5).isEmpty);
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void AStageEndsWithItsBonusAndAReachedTargetGoesOnToTheNextStage()
	{
		PSALogic logic = StartStage();
		// All 1s except a 2 at (0,0) and a 3 at (0,2). One tap pops 98 stars, and the two that are
		// left fall and close left to "23".
		SetBoard(logic, (r, c) => r == 0 && c == 0 ? '2' : r == 0 && c == 2 ? '3' : '1');
		Settle(logic);
		Tap(logic, 9, 9);
		Settle(logic);
		Assert.Equal("23........", Row(logic, 9));
		WaitFor(() => Generic.topDialog is UIDlgStageResult);
		// 5×98×98 = 48020 for the pop plus the end bonus 2000 − 200×2×2 = 1200 for two stars left,
		// 49220 in all, above the stage-1 target of 1,000.
		Assert.Equal(5 * 98 * 98 + 2000 - 200 * 2 * 2, logic.gameFactors.score);
		EngineHost.Click(GameObject.Find("Dialog(StageResult)(Clone)/Next"));
		WaitFor(() => logic.status == GameLogicStatus.Playing && !logic.gameGrid.isBusy);
		Assert.Equal("2", Label("Stage"));
		Assert.Equal("2,500", Label("Target"));

		// Stage 2, all 5s: one tap clears the whole board, adding 5×100×100 = 50000 to the 49220
		// carried over, plus 2500 more.
		SetBoard(logic, (r, c) => '5');
		Settle(logic);
		Tap(logic, 0, 0);
		WaitFor(() => Generic.topDialog is UIDlgStageResult);
		Assert.Equal(49220 + 5 * 100 * 100 + 2500, logic.gameFactors.score);
	}

	[Fact]
	public void AMissedTargetOffersTheRetryThenTheGameResultAndGoesBack()
	{
		PSALogic logic = StartStage();
		// A checker board has no moves, and a score of 0 is below the target, so the stage ends at
		// once with the Continue dialog. Giving up leaves the logic in Failure and the stage
		// waiting for a retry.
		SetBoard(logic, Checker);
		WaitFor(() => GameObject.Find("Dialog(Continue)(Clone)"));
		EngineHost.Click(GameObject.Find("Dialog(Continue)(Clone)/GiveUp"));
		WaitFor(() => Generic.topDialog is UIDlgResurrection);
		Assert.Equal(GameLogicStatus.Failure, logic.status);
		Assert.Equal(StageLogicStatus.WaitRetry, StageLogic.instance.status);
		EngineHost.Click(GameObject.Find("Dialog(Resurrection)(Clone)/Close"));
		WaitFor(() => Generic.topDialog is UIDlgGameResult);
		WaitFor(() => GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		EngineHost.Click(GameObject.Find("Dialog(GameResult)(Clone)/Result/Close"));
		WaitFor(() => SceneManager.GetActiveScene().name == "Main");
	}

	[Fact]
	public void PoppingLetterCellsOpensTheirLettersAndSevenLettersGiveTwoCoins()
	{
		PSALogic logic = StartStage();
		// Row 9's first eight stars are 3s, and the first seven carry letters 0 to 6. Tapping
		// (9,7), the one without a letter, pops all eight and opens all seven letters.
		SetBoard(logic, (r, c) => r == 9 && c < 8 ? '3' : '1');
		for (int i = 0; i < 7; i++)
			logic.GetCellInfo(9, i).SetLetter(i);
		Settle(logic);
		Tap(logic, 9, 7);
		Settle(logic);
		WaitFor(() => logic.spriteLettersOpened.All(letter => letter.gameObject.activeSelf));
		EngineHost.Click(GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/LetterMessage/OK"));
		// OK on the letter message pays 2 coins and hides the opened letters again.
		WaitFor(() => ItemManager.instance.coinItem.itemCount == 2);
		Assert.DoesNotContain(logic.spriteLettersOpened, letter => letter.gameObject.activeSelf);
		EngineHost.Wait(1f);
		Assert.Empty(EngineHost.loggedErrors);
	}

	[Fact]
	public void PoppingAWeatherCellStartsItsWeatherWhichEndsAndAddsItsScore()
	{
		PSALogic logic = StartStage();
		SetBoard(logic, (r, c) => r == 9 && c < 2 ? '3' : '1');
		// Set after SetBoard, which would otherwise turn the cell back into a Star. Popping the
		// two 3s gives 20 plus the weather's own score, which must be between 10 and 20.
		logic.GetCellInfo(9, 0).weather = WeatherEffect.Snow;
		logic.GetCellInfo(9, 0).cellType = GameCellType.Weather;
		Settle(logic);
		Tap(logic, 9, 1);
		WaitFor(() => GameFXManager.instance.weather == WeatherEffect.Snow);
		WaitFor(() => GameFXManager.instance.weather == WeatherEffect.None && logic.waitGameEnd == 0);
		Assert.InRange(GameFXManager.instance.weatherScore, 10, 20);
		Assert.Equal(20 + GameFXManager.instance.weatherScore, logic.gameFactors.score);
	}

	[Fact]
	public void AStageMissionShowsAndCompletingItAddsItsReward()
	{
		PSALogic logic = StartStage();
		Assert.True(logic.missionItem.gameObject.activeSelf);
		Assert.Equal("Icon_Block_Red", logic.missionItem.spriteCell.spriteName);
		Assert.Equal("5", logic.missionItem.labelMission.text);
		Assert.Equal("500", logic.missionItem.labelScore.text);
		// The stage-1 mission shows 5 with a 500 reward. Popping five 4s scores 5×5×5 = 125, and
		// clearing the mission adds the 500.
		SetBoard(logic, (r, c) => r == 9 && c < 5 ? '4' : '1');
		Settle(logic);
		Tap(logic, 9, 0);
		WaitFor(() => logic.gameFactors.score == 125 + 500);
		Assert.True(MissionManager.instance.stageMissionCleared);
	}

	[Fact]
	public void QuittingMidStageOffersResumeWhichRestoresTheBoardScoreAndStage()
	{
		PSALogic logic = StartStage();
		SetBoard(logic, (r, c) => c == 0 ? '3' : c == 5 && r >= 8 ? '4' : Checker(r, c));
		Settle(logic);
		Tap(logic, 4, 0);
		Settle(logic);
		// The stage is set to 3 directly, so a resumed stage number of 3 shows that it came back
		// from the quit game.
		StageLogic.instance.stage = 3;
		string board = Rows(logic);
		Restart();
		Choose("Resume");
		logic = Playing();
		Assert.Equal(board, Rows(logic));
		Assert.Equal(500, logic.gameFactors.score);
		Assert.Equal("3", Label("Stage"));
		Assert.True(logic.canUndo);
	}

	[Fact]
	public void TheSaveButtonBuysTheSaveWithCoinsAndTheSlotIsOfferedByLoadOnTheNextStart()
	{
		PSALogic logic = StartStage();
		SetBoard(logic, (r, c) => c == 0 ? '3' : Checker(r, c));
		Settle(logic);
		Tap(logic, 4, 0);
		Settle(logic);
		// A save costs 10 coins: with 9, OK opens the item dialog and nothing is saved; with 10,
		// the save happens and the coins drop to 0.
		EngineHost.Click(GameObject.Find("UI Root(2D)/Panel (Main)/Anchor (Top)/Save"));
		ItemManager.instance.coinItem.itemCount = 9;
		Choose("OK");
		Assert.IsType<UIDlgUseItem>(Generic.topDialog);
		Assert.False(PSADataManager.instance.saveData.HasSavedData());
		ItemManager.instance.coinItem.itemCount = 10;
		Choose("OK");
		Assert.Null(Generic.topDialog);
		Assert.Equal(0, ItemManager.instance.coinItem.itemCount);
		Restart();
		// On the next start, Load offers the saved slot, which comes back as stage 2 with the
		// score of 500.
		Choose("Load");
		logic = Playing();
		Assert.Equal("2", Label("Stage"));
		Assert.Equal(500, logic.gameFactors.score);
	}
}
