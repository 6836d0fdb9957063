using System;
using UnityEngine;
using NorneFen.UI;
using PopStarArcade;

// The scene's "UI Root(2D)" and the game's UIManager with its dialog prefabs, kept under an inactive root.
public static class UIRootBuilder
{
	public static void Build()
	{
		Root();

		GameObject managerObject = new GameObject("UIManager");
		managerObject.SetActive(false);
		PopStarArcade.UIManager manager = managerObject.AddComponent<PopStarArcade.UIManager>();
		Transform prefabs = Child(managerObject.transform, "Dialogs").transform;
		prefabs.gameObject.SetActive(false);

		foreach(DialogType type in Enum.GetValues(typeof(DialogType)))
			manager.dialogPrefabs.Add(UIDialogData.New(type.ToString(), null));
		UIDlgCommon common = Common<UIDlgCommon>(prefabs, "Dialog(Common)");
		// A button labelled Yes (the give-up's) lets a big pop add a weather cell.
		common.buttonTemplate.gameObject.AddComponent<ClickScript>().text = common.buttonTemplate.label;
		manager.dialogPrefabs[(int)DialogType.Common].dialog = common;
		manager.dialogPrefabs[(int)DialogType.UseItem].dialog = UseItem(prefabs);
		UIDlgActionList actionList = Common<UIDlgActionList>(prefabs, "Dialog(ActionList)");
		actionList.buttonSpacing = 100f;
		manager.dialogPrefabs[(int)DialogType.ActionList].dialog = actionList;
		manager.dialogPrefabs[(int)DialogType.Option].dialog = Option(prefabs);
		manager.dialogPrefabs[(int)DialogType.NewMail].dialog = NetworkDialogs.NewMail(prefabs);
		manager.dialogPrefabs[(int)DialogType.ReadMail].dialog = NetworkDialogs.ReadMail(prefabs);
		manager.dialogPrefabs[(int)DialogType.Boast].dialog = Boast(prefabs);
		manager.dialogPrefabs[(int)DialogType.NoticeContent].dialog = Common<PopStarArcade.UIDlgNoticeContent>(prefabs, "Dialog(NoticeContent)");
		UIDlgStageResult stageResult = Dialog<UIDlgStageResult>(prefabs, "Dialog(StageResult)");
		EventDelegate.Add(Child(stageResult.transform, "Next").AddComponent<UIButton>().onClick, stageResult.OnClickNext);
		manager.dialogPrefabs[(int)DialogType.StageResult].dialog = stageResult;
		manager.dialogPrefabs[(int)DialogType.PurchaseCoin].dialog = PurchaseCoin(prefabs);
		manager.dialogPrefabs[(int)DialogType.Resurrection].dialog = GamePlayScene.ResurrectionDialog(prefabs);
		manager.dialogPrefabs[(int)DialogType.GameResult].dialog = GamePlayScene.GameResultDialog(prefabs);

		manager.waitingDialog = Dialog<UIDlgWaiting>(prefabs, "Dialog(Waiting)");
		manager.waitingDialog.closeOnEscape = false;
		manager.loadingSceneDialog = Dialog<UIDialogBase>(prefabs, "Dialog(Loading)");
		manager.loadingSceneDialog.closeOnEscape = false;
		GameObject tips = Label(manager.loadingSceneDialog.transform, "Tips").gameObject;
		tips.AddComponent<TweenAlpha>().from = 0f;
		tips.AddComponent<UITips>();
		manager.loadingTexture = new Texture2D(1, 1);

		managerObject.SetActive(true);
	}

	// The scene's "UI Root(2D)" with its camera taking the input.
	public static GameObject Root()
	{
		GameObject root = new GameObject("UI Root(2D)");
		root.AddComponent<UIRoot>();
		Child(root.transform, "Camera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
		return root;
	}

	public static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	public static UILabel Label(Transform parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}

	// A dialog prefab is its own UIRoot with a camera taking its input.
	public static T Dialog<T>(Transform prefabs, string name) where T : UIDialogBase
	{
		GameObject go = Child(prefabs, name);
		go.AddComponent<UIRoot>();
		go.AddComponent<Camera>();
		go.AddComponent<UICamera>();
		return go.AddComponent<T>();
	}

	public static UIDialogButton Button(Transform parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		UIDialogButton button = go.AddComponent<UIDialogButton>();
		button.label = Label(go.transform, "Label");
		return button;
	}

	public static UIButton Button(Transform parent, string name, EventDelegate.Callback onClick)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		UIButton button = go.AddComponent<UIButton>();
		if (onClick != null)
			EventDelegate.Add(button.onClick, onClick);
		return button;
	}

	// A button of a scene: its label and its click sound.
	public static UIButton SoundButton(Transform parent, string name, EventDelegate.Callback onClick)
	{
		UIButton button = Button(parent, name, onClick);
		button.gameObject.AddComponent<UIPlaySound>().audioClip = new AudioClip();
		Label(button.transform, "Label").text = name;
		return button;
	}

	// The player's coins or hearts: a label the item's count is shown on whenever it changes, on the UIFlyTo the item's
	// icon flies to.
	public static UIFlyTo ItemCount(Transform parent, PopStarArcade.ItemSlot item)
	{
		UIDisplayData display = Label(parent, "Count").gameObject.AddComponent<UIDisplayData>();
		display.labelData = display.GetComponent<UILabel>();
		item.itemInstance.RegisterObserver("itemCount", display);
		UIFlyTo flyTo = parent.gameObject.AddComponent<UIFlyTo>();
		flyTo.sprite = Child(parent, "Icon").AddComponent<UISprite>();
		flyTo.sprite.spriteName = ((PopStarArcade.GameItem)item.itemTemplate).shopSmallIconName;
		flyTo.sprite.gameObject.SetActive(false);
		return flyTo;
	}

	// The fixed texts of a dialog: its title and its Close button show their keys' texts.
	public static void Localized(UIDlgCommon dialog, string titleKey)
	{
		dialog.labelTitle.gameObject.AddComponent<UILocalizedLabel>().key = titleKey;
		dialog.closeButton.GetComponent<UIDialogButton>().label.gameObject.AddComponent<UILocalizedLabel>().key = "Button/Close";
	}

	// Title, text, the X button and the (inactive) template of the buttons AddLabelButton adds.
	public static T Common<T>(Transform prefabs, string name) where T : UIDlgCommon
	{
		T dialog = Dialog<T>(prefabs, name);
		Transform t = dialog.transform;
		dialog.objectTitle = Child(t, "Title");
		dialog.labelTitle = dialog.objectTitle.AddComponent<UILabel>();
		dialog.labelText = Label(t, "Text");
		UIDialogButton close = Button(t, "Close");
		close.closeOnClick = true;
		dialog.closeButton = close.gameObject;
		dialog.buttonTemplate = Button(t, "Button");
		dialog.buttonTemplate.transform.localPosition = new Vector3(0f, -150f, 0f);
		dialog.buttonTemplate.gameObject.SetActive(false);
		return dialog;
	}

	static UIDlgUseItem UseItem(Transform prefabs)
	{
		UIDlgUseItem dialog = Common<UIDlgUseItem>(prefabs, "Dialog(UseItem)");
		dialog.spriteIcon = Child(dialog.transform, "Icon").AddComponent<UISprite>();
		dialog.labelItemName = Label(dialog.transform, "ItemName");
		dialog.labelItemCount = Label(dialog.transform, "ItemCount");
		return dialog;
	}

	// The coin shop: a button per bundle, named after it, and Close.
	static UIDlgPurchaseCoin PurchaseCoin(Transform prefabs)
	{
		UIDlgPurchaseCoin dialog = Dialog<UIDlgPurchaseCoin>(prefabs, "Dialog(PurchaseCoin)");
		foreach (EventDelegate.Callback click in new EventDelegate.Callback[] { dialog.OnClickPurchase_HammerBundle, dialog.OnClickPurchase_BrushBundle,
			dialog.OnClickPurchase_ShuffleBundle, dialog.OnClickPurchase_RetryBundle, dialog.OnClickPurchase_ValueBundle, dialog.CloseDialog })
			Child(dialog.transform, click.Method.Name.Replace("OnClickPurchase_", "").Replace("Dialog", "")).AddComponent<UIButton>().onClick.Add(new EventDelegate(click));
		return dialog;
	}

	// The coin packs sold in the store: a button per pack (its coins and store price) cloned from the Pack template.
	public static UIDlgPurchaseItem PurchaseItem(Transform prefabs)
	{
		UIDlgPurchaseItem dialog = Common<UIDlgPurchaseItem>(prefabs, "Dialog(PurchaseItem)");
		Localized(dialog, "Dialog/PurchaseItem/Title");
		GameObject go = Child(dialog.transform, "Pack");
		go.AddComponent<BoxCollider>();
		UIDlgPurchaseButton pack = go.AddComponent<UIDlgPurchaseButton>();
		pack.spriteItem = Child(go.transform, "Icon").AddComponent<UISprite>();
		pack.labelCount = Label(go.transform, "Coins");
		pack.labelPrice = new[] { Label(go.transform, "Price") };
		pack.labelComment = Label(go.transform, "Comment");
		pack.spriteRed = Child(go.transform, "New");
		dialog.purchaseButton = pack;
		return dialog;
	}

	static UIToggle Toggle(Transform parent, string name, int group, EventDelegate.Callback onChange)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		UIToggle toggle = go.AddComponent<UIToggle>();
		toggle.group = group;
		EventDelegate.Add(toggle.onChange, onChange);
		return toggle;
	}

	// The options: sound and effects toggles with their On/Off labels, click mode and quality (one of each group),
	// sign-in and customer service (SNS), give up and main menu (in a game), resume.
	static UIDlgOption Option(Transform prefabs)
	{
		UIDlgOption dialog = Common<UIDlgOption>(prefabs, "Dialog(Option)");
		Localized(dialog, "Dialog/Option/Title");
		Transform t = dialog.transform;
		dialog.toggleBGM = Toggle(t, "BGM", 0, dialog.OnBGM);
		dialog.labelBGM = Label(dialog.toggleBGM.transform, "Label");
		dialog.toggleFXSound = Toggle(t, "FXSound", 0, dialog.OnFXSound);
		dialog.labelFXSound = Label(dialog.toggleFXSound.transform, "Label");
		dialog.toggleOneClick = Toggle(t, "OneClick", 1, dialog.OnClickOnce);
		dialog.toggleDoubleClick = Toggle(t, "DoubleClick", 1, dialog.OnClickDouble);
		dialog.toggleQHigh = Toggle(t, "QualityHigh", 2, dialog.OnQualityHigh);
		dialog.toggleQMiddle = Toggle(t, "QualityMiddle", 2, dialog.OnQualityMiddle);
		dialog.toggleQLow = Toggle(t, "QualityLow", 2, dialog.OnQualityLow);
		dialog.objectSNS = Child(t, "SNS");
		Button(dialog.objectSNS.transform, "LogIn", dialog.OnClickLogIn);
		Button(dialog.objectSNS.transform, "LogOut", dialog.OnClickLogOut);
		Button(dialog.objectSNS.transform, "CS", dialog.OnClickCS);
		dialog.objectInGame = Child(t, "InGame");
		Button(dialog.objectInGame.transform, "Giveup", dialog.OnGiveup);
		Button(dialog.objectInGame.transform, "MainMenu", dialog.OnMainMenu);
		Button(t, "Resume", dialog.OnResume);
		return dialog;
	}


	// A friend passed: the new rank, the friend's rank, name and picture; Close.
	static UIDlgBoast Boast(Transform prefabs)
	{
		UIDlgBoast dialog = Dialog<UIDlgBoast>(prefabs, "Dialog(Boast)");
		Transform t = dialog.transform;
		dialog.labelSelfRank = Label(t, "SelfRank");
		dialog.labelOtherRank = Label(t, "OtherRank");
		dialog.labelOtherName = Label(t, "OtherName");
		dialog.textureOther = Child(t, "OtherPicture").AddComponent<UITexture>();
		Button(t, "Close", dialog.CloseDialog);
		return dialog;
	}
}
