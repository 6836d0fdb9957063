using System;
using UnityEngine;
using NorneFen;
using NorneFen.FX;
using NorneFen.Mail;
using NorneFen.Network;
using NorneFen.Notice;
using NorneFen.SNS;
using PopStarArcade;

// The Title scene: the managers the first scene holds, kept across scene loads, and the login.
public static class TitleScene
{
	static Navigation.Scene Go(string scene, string to)
	{
		return new Navigation.Scene { levelName = scene, actionType = Navigation.ActionType.LoadLevel, levelToLoad = to };
	}

	public static void Build()
	{
		// The managers are kept across scene loads: a later Title (after a logout) finds them and builds only its own
		// objects, as copies would hook scene loads and the log again and be called there once destroyed.
		if (NetworkManager.instance)
		{
			new GameObject("Title").AddComponent<LogScreenOnEnable>().screenID = "Title";
			BuildLoginPanel(UIRootBuilder.Root());
			return;
		}
		var store = ServicesBuilder.BuildStack();
		new GameObject("Title").AddComponent<LogScreenOnEnable>().screenID = "Title";
		// Navigation updates before the UI manager: a back press goes to the top dialog, and a dialog
		// that press opens stays for its opening frame.
		Navigation navigation = new GameObject("Navigation").AddComponent<Navigation>();
		navigation.forwardScenes = new[] { Go("Title", "Main"), Go("Main", "GamePlay") };
		navigation.backwardScenes = new[] { Go("GamePlay", "Main"), Go("SingleGame", "Main"), new Navigation.Scene { levelName = "Main", actionType = Navigation.ActionType.CommonDialog, commonDialogType = "Quit" } };
		navigation.rootScene = "Title";
		UIRootBuilder.Build();
		// Sign-in, awake before the storage that listens to it.
		BuildLogin();

		// Framework managers: each on its own object, kept across scene loads.
		new GameObject("DataManager").AddComponent<DataManager>();
		new GameObject("AppManager").AddComponent<AppManager>().appName = "PopStarArcade";
		GameObject storage = new GameObject("DataStorageManager");
		storage.AddComponent<DataStorageManager>();
		storage.AddComponent<DataStoragePlayerPrefs>();
		storage.AddComponent<DataStorageNVPServer>();
		new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
		new GameObject("SoundManager").AddComponent<SoundManager>();
		new GameObject("ObjectCacheManager").AddComponent<ObjectCacheManager>();
		new GameObject("EventManager").AddComponent<EventManager>();
		new GameObject("PerfManager").AddComponent<PerfManager>();
		new GameObject("ErrorManager").AddComponent<ErrorManager>();
		ServicesBuilder.BuildManagers(store);

		// Game managers; the lobby starts a game, which goes back to the lobby.
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("PSADataManager").AddComponent<PSADataManager>();
		new GameObject("MissionManager").AddComponent<MissionManager>();

		BuildLoginPanel(GameObject.Find("UI Root(2D)"));
	}

	// The guest and QQ login buttons and the login status. The QQ sign-in takes the player named by PSA_SELF_ID (else
	// one of the starter's list at random), set before the starter wakes.
	static void BuildLoginPanel(GameObject root)
	{
		GameObject panel = UIRootBuilder.Child(root.transform, "Login");
		panel.SetActive(false);
		LoginStarter starter = panel.AddComponent<LoginStarter>();
		starter.snsType = "SNSQQ";
		starter.clientType = "NorneFen_NVP";
		string selfId = Environment.GetEnvironmentVariable("PSA_SELF_ID");
		if (!string.IsNullOrEmpty(selfId))
		{
			starter.editorSelfId = selfId;
			starter.editorRandomSelfId = false;
		}
		starter.labelStatus = UIRootBuilder.Label(panel.transform, "Status");
		UIRootBuilder.Button(panel.transform, "Guest", starter.StandAlone);
		UIRootBuilder.Label(UIRootBuilder.Button(panel.transform, "QQLogin", starter.Login).transform, "Label").gameObject.AddComponent<NorneFen.UI.UILocalizedLabel>().key = "Word/QQLogin";
		panel.SetActive(true);
	}

	// The managers of the sign-in on one object, set up before it wakes, as the scene holds them: the game
	// server over NVP (or the offline clients), the stand-alone and the QQ SNS, mail, notices and the after-notice.
	static void BuildLogin()
	{
		GameObject go = new GameObject("LoginManager");
		go.SetActive(false);
		NetworkManager network = go.AddComponent<NetworkManager>();
		network.apis = new ClientApi[] { go.AddComponent<ClientNVP>(), go.AddComponent<ClientQQ>(), go.AddComponent<ClientTest>() };
		SNSManager sns = go.AddComponent<SNSManager>();
		sns.apis = new SNSApi[] { go.AddComponent<SNSDummy>(), go.AddComponent<SNSQQ>() };
		LoginManager login = go.AddComponent<LoginManager>();
		login.clientType = "NorneFen_NVP";
		login.loginErrorKey = "Dialog/Error/Login/Content";
		login.loginTimeoutKey = "Dialog/Error/Login/Timeout";
		go.AddComponent<MailManager>();
		go.AddComponent<NoticeManager>();
		// The after-notice, by its id on the server, and the prefab of its dialog.
		NoticeAFManager after = go.AddComponent<NoticeAFManager>();
		after.noticeId = "AfterRewards";
		Transform prefabs = UIRootBuilder.Child(go.transform, "Dialogs").transform;
		prefabs.gameObject.SetActive(false);
		after.dialog = UIRootBuilder.Common<UIDlgNoticeAFContentDialog>(prefabs, "Dialog(NoticeAF)");
		go.SetActive(true);
	}
}
