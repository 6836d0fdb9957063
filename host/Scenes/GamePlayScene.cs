using UnityEngine;
using NorneFen;
using NorneFen.GGame;
using NorneFen.UI;
using PopStarArcade;

// The GamePlay and SingleGame scenes (one builder, their GameTypeSelector differs): StageLogic running
// PSALogic on the star grid under "Cells", the score, target and stage labels, the stage mission, the
// opened letters and their message, the weather widgets and the effects.
// Everything is built inactive and wired first, then switched on, as a loaded scene would be.
public static class GamePlayScene
{
	public static void BuildGamePlay() { Build(GameType.SNS); }

	public static void BuildSingleGame() { Build(GameType.Single); }

	static void Build(GameType gameType)
	{
		GameObject selector = Root("GameTypeSelector");
		selector.AddComponent<GameTypeSelector>().gameType = gameType;
		GameObject tutorialObject = Root("Tutorial");
		Tutorial tutorial = tutorialObject.AddComponent<Tutorial>();

		GameObject uiRoot = Root("UI Root(2D)");
		uiRoot.AddComponent<UIRoot>();
		GameObject camera = Child(uiRoot, "Camera");
		camera.AddComponent<Camera>().gameObject.AddComponent<UICamera>();
		camera.tag = "MainCamera";
		GameObject panel = Child(uiRoot, "Panel (Main)");
		panel.AddComponent<UIPanel>();
		GameObject background = Child(panel, "Background");
		background.AddComponent<BoxCollider>();
		background.AddComponent<PSABackground>();

		GameObject logicObject = Root("GameLogic");
		StageLogic stageLogic = logicObject.AddComponent<StageLogic>();
		PSALogic logic = logicObject.AddComponent<PSALogic>();
		PSAFactors factors = logicObject.AddComponent<PSAFactors>();
		logic.gameFactors = factors;
		logic.gameSerializer = logicObject.AddComponent<PSASerializer>();
		logicObject.AddComponent<Setting>();
		logic.audioStageFailed = new AudioClip[0];
		stageLogic.gameLogic = logic;

		GameObject top = Child(panel, "Anchor (Top)");
		UILabel score = Label(top, "Score", factors, "score");
		Label(top, "Target", factors, "targetScore");
		Label(top, "Stage", stageLogic, "stage").gameObject.tag = "levelNum";
		logic.objectScore = score.gameObject;
		logic.labelSelection = Child(top, "Selection").AddComponent<UILabel>();
		logic.labelSelection.gameObject.AddComponent<iTweenDebut>();
		logic.objectBonus = Child(top, "Bonus");
		logic.labelBonus = Child(logic.objectBonus, "Label").AddComponent<UILabel>();
		logic.popScoreFX = Child(top, "CellScore").AddComponent<GameCellScore>();
		logic.popScoreFX.labelScore = logic.popScoreFX.gameObject.AddComponent<UILabel>();
		logic.popScoreFX.target = score.transform;
		logic.popScoreFX.gameObject.SetActive(false);
		logic.missionItem = Child(top, "Mission").AddComponent<UIMissionItem>();
		logic.missionItem.spriteCell = Child(logic.missionItem.gameObject, "Cell").AddComponent<UISprite>();
		logic.missionItem.labelMission = Child(logic.missionItem.gameObject, "Mission").AddComponent<UILabel>();
		logic.missionItem.labelScore = Child(logic.missionItem.gameObject, "Score").AddComponent<UILabel>();
		logic.spriteLettersOpened = new UISprite[logic.letters.Length];
		for (int i = 0; i < logic.letters.Length; i++)
			logic.spriteLettersOpened[i] = Child(top, "Letter " + logic.letters[i]).AddComponent<UISprite>();

		GameObject cells = Child(panel, "Cells");
		PSAGrid grid = cells.AddComponent<PSAGrid>();
		grid.cellManager = cells.AddComponent<PSACellManager>();
		grid.rows = logic.gameRows;
		grid.columns = logic.gameColumns;
		grid.itemSize = new Vector2(64f, 64f);
		grid.itemTemplate = CellTemplate(cells);
		((GameLogic)logic).gameGrid = grid;
		ItemCursor(cells);

		GameObject bottom = Child(panel, "Anchor (Bottom)");
		Child(bottom, "ItemSlotsMask").AddComponent<BoxCollider>().gameObject.AddComponent<ItemSlotsMask>();
		stageLogic.WeatherBtn = Child(bottom, "WeatherButton");
		ParticleSystem slotSparkle = Inventory(bottom);

		GameObject prefabs = Root("Prefabs");
		logic.returnItem = ContinueDialog(prefabs, "Dialog(Continue)");
		logic.stageSuccessDialog = ContinueDialog(prefabs, "Dialog(StageClear)");
		logic.levelInfoDialog = LevelInfo(panel, factors, stageLogic);
		tutorial.gameLogic = logic;
		tutorial.TutorialPanel = TutorialPanel(prefabs);

		Ranking(logicObject, top, prefabs);

		GameObject fx = Root("GameFXManager");
		Effects(fx.AddComponent<GameFXManager>(), logic, top, score.transform);
		GameFXManager effects = fx.GetComponent<GameFXManager>();
		effects.fxPanelCell = Child(panel, "Panel (Cell FX)").AddComponent<UIPanel>();
		effects.shuffleLabelFX = effects.hammerLabelFX = effects.brushLabelFX = slotSparkle;
		Painter(uiRoot);
		Controls(top.transform, logic, stageLogic);
		Admin(panel.transform, top.GetComponentInChildren<RankInGame>(true));

		foreach (GameObject root in new[] { selector, tutorialObject, uiRoot, logicObject, fx })
			root.SetActive(true);
	}

	// The rank effects (a boast per friend passed at the game's end) and the friends' ranking beside the game, each row
	// with its markers, the up/down arrows and the explosion it plays when passed (an ObjectCacheManager prefab).
	static void Ranking(GameObject logicObject, GameObject top, GameObject prefabs)
	{
		logicObject.AddComponent<RankEffectLogic>();
		GameObject list = Child(top, "Rank");
		RankInGame rank = list.AddComponent<RankInGame>();
		rank.itemSize = new Vector2(100f, 120f);
		GameObject item = Child(list, "Friend");
		item.SetActive(false);
		RankItemInGame row = item.AddComponent<RankItemInGame>();
		row.labelScore = Child(item, "Score").AddComponent<UILabel>();
		row.labelStage = new[] { Child(item, "Stage").AddComponent<UILabel>() };
		row.objectSelf = Child(item, "Self");
		row.objectUp = Child(item, "Up");
		row.objectDown = Child(item, "Down");
		row.objectExplosion = Child(prefabs, "Explosion");
		Child(row.objectExplosion, "FX").AddComponent<ParticleSystem>();
		rank.itemTemplate = row;
	}

	// The retry offer after a missed target (a UIManager prefab).
	public static UIDlgResurrection ResurrectionDialog(Transform prefabs)
	{
		UIDlgResurrection dialog = UIRootBuilder.Common<UIDlgResurrection>(prefabs, "Dialog(Resurrection)");
		dialog.RetryLabel = UIRootBuilder.Label(dialog.transform, "RetryLabel");
		dialog.VideoLabel = UIRootBuilder.Label(dialog.transform, "VideoLabel");
		dialog.RetryBtn = UIRootBuilder.Button(dialog.transform, "Retry", dialog.OnClickRetry).gameObject;
		dialog.VideoBtn = UIRootBuilder.Button(dialog.transform, "Video", dialog.OnClickVideo).gameObject;
		return dialog;
	}

	// The result of a game (a UIManager prefab): the scores count up, then its buttons show.
	public static UIDlgGameResult GameResultDialog(Transform prefabs)
	{
		UIDlgGameResult dialog = UIRootBuilder.Dialog<UIDlgGameResult>(prefabs, "Dialog(GameResult)");
		Transform t = dialog.transform;
		dialog.targetScore = UIRootBuilder.Label(t, "TargetScore");
		dialog.gameStage = UIRootBuilder.Label(t, "Stage");
		dialog.gameScore = UIRootBuilder.Label(t, "Score");
		dialog.highScore = UIRootBuilder.Label(t, "HighScore");
		dialog.objectResult = UIRootBuilder.Child(t, "Result");
		UIRootBuilder.Button(dialog.objectResult.transform, "Close", dialog.OnClickClose);
		UIRootBuilder.Button(dialog.objectResult.transform, "Exit", dialog.OnClickExit);
		UIRootBuilder.Button(dialog.objectResult.transform, "Retry", dialog.OnClickRetry);
		dialog.objectShare = UIRootBuilder.Child(t, "Share");
		dialog.shareQQ = UIRootBuilder.Button(dialog.objectShare.transform, "QQ", null);
		dialog.shareQQZone = UIRootBuilder.Button(dialog.objectShare.transform, "QQZone", null);
		dialog.shareWeiXin = UIRootBuilder.Button(dialog.objectShare.transform, "WeChat", null);
		dialog.shareWeiXinMoments = UIRootBuilder.Button(dialog.objectShare.transform, "WeChatMoments", null);
		return dialog;
	}

	// The offer to go on at the first end of a stage: giving up hides it and ends the stage.
	static GameObject ContinueDialog(GameObject prefabs, string name)
	{
		GameObject go = Child(prefabs, name);
		go.AddComponent<Camera>();
		go.AddComponent<UICamera>();
		HideDialogScript hide = go.AddComponent<HideDialogScript>();
		UIButton giveUp = UIRootBuilder.Button(go.transform, "GiveUp", hide.HideDialog);
		EventDelegate.Add(giveUp.onClick, hide.ReturnToGame);
		return go;
	}

	// The weather's icon, score, gauge and rising points, the mission's and the weather's flying scores,
	// the achievement alert, the coin count the letters' coin flies to and the message of seven open letters.
	static void Effects(GameFXManager effects, PSALogic logic, GameObject top, Transform score)
	{
		GameObject weather = Child(top, "Weather");
		effects.weatherScoreObject = weather;
		effects.spriteWeather = weather.AddComponent<UISprite>();
		effects.labelWeather = Child(weather, "Score").AddComponent<UILabel>();
		effects.weatherGauge = Child(weather, "Gauge").AddComponent<UIGauge>();
		effects.weatherGauge.label = Child(effects.weatherGauge.gameObject, "Time").AddComponent<UILabel>();
		UIWeatherScore point = Child(weather, "Point").AddComponent<UIWeatherScore>();
		point.labelScore = point.gameObject.AddComponent<UILabel>();
		point.target = effects.labelWeather.transform;
		point.gameObject.SetActive(false);
		effects.weatherFXs = new[] { new WeatherFX { weather = WeatherEffect.Rain, scorePerSecond = 10f, scoreFX = point },
			new WeatherFX { weather = WeatherEffect.Snow, scorePerSecond = 10f, scoreFX = point } };
		effects.weatherScoreFX = ScoreFX(top, "WeatherScore", score);
		effects.missionScoreFX = ScoreFX(top, "MissionScore", score);

		effects.achievementAlert = Child(top, "AchievementAlert").AddComponent<UIAchievementAlert>();
		effects.achievementAlert.labelTitle = effects.achievementAlert.gameObject.AddComponent<UILabel>();
		effects.achievementAlert.gameObject.SetActive(false);
		effects.flyTo = UIRootBuilder.ItemCount(Child(top, "Coins").transform, PopStarArcade.ItemManager.instance.coinItem);
		logic.letterMessage = Child(top, "LetterMessage").AddComponent<TweenAlpha>();
		UIButton ok = UIRootBuilder.Button(logic.letterMessage.transform, "OK", effects.CompleteLetter);
		EventDelegate.Add(ok.onClick, () => logic.letterMessage.gameObject.SetActive(false));
	}

	static GameCellScore ScoreFX(GameObject parent, string name, Transform target)
	{
		GameCellScore fx = Child(parent, name).AddComponent<GameCellScore>();
		fx.labelScore = fx.gameObject.AddComponent<UILabel>();
		fx.target = target;
		fx.gameObject.SetActive(false);
		return fx;
	}

	// The item bar: a slot per game item (Shuffle, Hammer, Paint), named as the code finds them ("UIInventoryItem (0,2)"),
	// with its count and the sparkle of bought items on its icon (the template's is GameFXManager's).
	static ParticleSystem Inventory(GameObject bottom)
	{
		GameObject bar = Child(Child(Child(bottom, "GameUI"), "ItemSlots"), "Item.Inventory");
		bar.AddComponent<iTweenDebut>();
		UIItemInventory inventory = bar.AddComponent<UIItemInventory>();
		inventory.itemSize = new Vector2(120f, 120f);
		GameObject slot = Child(bar, "UIInventoryItem");
		slot.AddComponent<BoxCollider>();
		slot.AddComponent<UIDragCamera2>();
		GameObject icon = Child(slot, "Sprite (Icon)");
		icon.AddComponent<UISprite>();
		Child(slot, "Label (Count)").AddComponent<UILabel>();
		inventory.itemTemplate = slot.AddComponent<UIStorageItem>();
		slot.SetActive(false);
		// The sparkle's glow is dropped at the low quality option.
		ParticleSystem sparkle = Child(icon, "Item_Coin_UI").AddComponent<ParticleSystem>();
		sparkle.gameObject.AddComponent<PerfParticleSystem>().options.Add(new PerfParticleSystem.Option { particleSystem = Child(sparkle.gameObject, "Glow").AddComponent<ParticleSystem>(), maxLevel = 1 });
		return sparkle;
	}

	// The game's buttons, options, save (spends a Save item) and retry (a Retry item).
	static void Controls(Transform top, PSALogic logic, StageLogic stageLogic)
	{
		UIRootBuilder.SoundButton(top, "Option", logic.OnOpenOption);
		UIRootBuilder.SoundButton(top, "Save", () => stageLogic.OpenSaveDialog());
		UIRootBuilder.SoundButton(top, "Retry", () => stageLogic.OpenRetryDialog(false));
	}

	// The admin panel: the selected stars to letters, rain and snow cells flipped, stage 10, the rank change and 1,000 coins.
	static void Admin(Transform panel, RankInGame rank)
	{
		AdminTool admin = UIRootBuilder.Child(panel, "Admin").AddComponent<AdminTool>();
		admin.rank = rank;
		Transform t = admin.transform;
		UIRootBuilder.SoundButton(t, "Letter", admin.SelectedToLetter);
		UIRootBuilder.SoundButton(t, "Weather", admin.ChangeWeather);
		UIRootBuilder.SoundButton(t, "Stage", () => admin.ChangeStage(10));
		UIRootBuilder.SoundButton(t, "Rank", admin.ChangeRank);
		UIRootBuilder.SoundButton(t, "Coin", () => admin.coin = 1000);
	}

	// The cursor the Hammer and the Paint put on a cell (the items' template, kept by the ItemManager, points at it).
	static void ItemCursor(GameObject cells)
	{
		GameObject go = Child(cells, "PSACellCursor");
		go.AddComponent<BoxCollider>();
		go.AddComponent<SpringPosition>();
		go.AddComponent<UIDragCamera2>();
		PSACellCursor cursor = go.AddComponent<PSACellCursor>();
		go.SetActive(false);
		if (PopStarArcade.ItemManager.instance)
			foreach (GameItem item in PopStarArcade.ItemManager.instance.GetItemTemplates(ItemType.Game))
				if (item.needCell)
					item.cursor = cursor;
	}

	// The Paint's colour picker, shown over the cursor: four colour buttons (tag "Painter") and a cancel one.
	static void Painter(GameObject uiRoot)
	{
		GameObject go = Child(uiRoot, "Dialog(Painter)");
		UIDlgPainter painter = go.AddComponent<UIDlgPainter>();
		painter.Dlg = Child(go, "Dlg");
		GameObject[] buttons = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			buttons[i] = Tap(painter.Dlg, "Colour" + (i + 1));
			buttons[i].tag = "Painter";
			buttons[i].AddComponent<UISprite>().spriteName = i == 4 ? "Cancel" : "block_blue";
		}
		painter.btn1 = buttons[0]; painter.btn2 = buttons[1]; painter.btn3 = buttons[2]; painter.btn4 = buttons[3]; painter.btn5 = buttons[4];
		painter.Dlg.SetActive(false);
	}

	// The stage's intro card: PSALogic clones it beside itself, shows it through the intro, then closes it.
	static UIDlgLevelInfo LevelInfo(GameObject panel, PSAFactors factors, StageLogic stageLogic)
	{
		GameObject go = Child(panel, "Dialog(LevelInfo)");
		go.SetActive(false);
		Label(go, "Stage", stageLogic, "stage");
		Label(go, "Target", factors, "targetScore");
		return go.AddComponent<UIDlgLevelInfo>();
	}

	// The first-play tutorial (Tutorial spawns it under "UI Root(2D)" at stage 1): the dim back, the anchor cells
	// are raised into, the cursor and a mark per step, the tip, the buttons it puts over the game's and its step panels.
	static GameObject TutorialPanel(GameObject prefabs)
	{
		GameObject go = Child(prefabs, "TutorialPanel");
		DialogTutorialPanel panel = go.AddComponent<DialogTutorialPanel>();
		panel.Tutorial_WindowBack = Tap(go, "WindowBack");
		panel.Anchor = Child(go, "Anchor");
		panel.Anchor.AddComponent<UIPanel>();
		panel.mCursor = Child(go, "Cursor");
		for (int i = 0; i < 15; i++)
			panel.m_vTutorialMission.Add(Child(go, "Mission" + i));
		panel.Tutorial_TipText = Child(go, "TipText");
		panel.Tutorial_TipText.AddComponent<TipText>().label = panel.Tutorial_TipText.AddComponent<UILabel>();
		panel.Btn_Jump = Tap(go, "Jump");
		panel.Btn_Option = Tap(go, "Sprite(Button)_Pos4");
		panel.Btn_Option.AddComponent<UISprite>();
		panel.Btn_Painter = Tap(go, "Painter");
		panel.Btn_Weather = Tap(go, "Weather");
		Tutorial_Option option = Tap(go, "Tutorial_Option").AddComponent<Tutorial_Option>();
		option.BtnSingle = Tap(option.gameObject, "Sprite(Single)_Pos5");
		option.BtnClose = Tap(option.gameObject, "Button (Close)_Pos6");
		option.Sprite_Single = Child(option.gameObject, "Single");
		option.Sprite_Double = Child(option.gameObject, "Double");
		panel.Tutorial_Option = option.gameObject;
		Tutorial_Exit exit = Tap(go, "Tutorial_Exit").AddComponent<Tutorial_Exit>();
		exit.BtnOK = Tap(exit.gameObject, "OK");
		exit.BtnCancel = Tap(exit.gameObject, "Cancel");
		panel.Tutorial_Exit = exit.gameObject;
		Tutorial_Reward1 reward1 = Tap(go, "Tutorial_Reward1").AddComponent<Tutorial_Reward1>();
		reward1.BtnReward = Tap(reward1.gameObject, "Reward");
		panel.Tutorial_Reward1 = reward1.gameObject;
		Tutorial_Reward2 reward2 = Tap(go, "Tutorial_Reward2").AddComponent<Tutorial_Reward2>();
		reward2.BtnReward = Tap(reward2.gameObject, "Reward");
		panel.Tutorial_Reward2 = reward2.gameObject;
		Tutorial_Painter painter = Tap(go, "Tutorial_Painter").AddComponent<Tutorial_Painter>();
		GameObject[] colours = new GameObject[5];
		for (int i = 0; i < 5; i++)
			colours[i] = Tap(painter.gameObject, "Colour" + (i + 1));
		painter.btn1 = colours[0]; painter.btn2 = colours[1]; painter.btn3 = colours[2]; painter.btn4 = colours[3]; painter.btn5 = colours[4];
		panel.Tutorial_Painter = painter.gameObject;
		foreach (GameObject hidden in new[] { panel.Btn_Painter, panel.Btn_Weather, panel.Tutorial_Option, panel.Tutorial_Exit, panel.Tutorial_Reward1, panel.Tutorial_Reward2, panel.Tutorial_Painter })
			hidden.SetActive(false);
		return go;
	}

	static GameObject Tap(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		return go;
	}

	static PSACell CellTemplate(GameObject cells)
	{
		GameObject go = Child(cells, "PSACell");
		go.transform.localPosition = new Vector3(-288f, 288f, 0f);
		go.AddComponent<BoxCollider>();
		go.AddComponent<SpringPosition>();
		go.AddComponent<UIDragCamera2>();
		PSACell cell = go.AddComponent<PSACell>();
		cell.cellSprite = Child(go, "Sprite").AddComponent<UISprite>();
		cell.labelText = Child(go, "Label").AddComponent<UILabel>();
		cell.objectSelected = Child(go, "Selected");
		cell.audioLanding = new AudioClip();
		cell.spriteWeather = Child(go, "Weather").AddComponent<UISprite>();
		cell.letterTemplate = Child(go, "Letter").AddComponent<PSACellLetter>();
		cell.letterTemplate.label = cell.letterTemplate.gameObject.AddComponent<UILabel>();
		cell.letterTemplate.gameObject.SetActive(false);
		go.SetActive(false);
		return cell;
	}

	static UILabel Label(GameObject parent, string name, DataContainer container, string dataName)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		UIDisplayData display = label.gameObject.AddComponent<UIDisplayData>();
		display.dataContainer = container;
		display.dataName = dataName;
		return label;
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
