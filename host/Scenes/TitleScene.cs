using UnityEngine;
using NorneFen;
using NorneFen.FX;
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
		var store = ServicesBuilder.BuildStack();
		new GameObject("Title").AddComponent<LogScreenOnEnable>().screenID = "Title";
		UIRootBuilder.Build();

		// Framework managers: each on its own object, kept across scene loads (a later Title finds them and drops its copies).
		new GameObject("DataManager").AddComponent<DataManager>();
		new GameObject("AppManager").AddComponent<AppManager>().appName = "PopStarArcade";
		GameObject storage = new GameObject("DataStorageManager");
		storage.AddComponent<DataStorageManager>();
		storage.AddComponent<DataStoragePlayerPrefs>();
		new GameObject("SNSManager").AddComponent<NorneFen.SNS.SNSManager>();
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
		Navigation navigation = new GameObject("Navigation").AddComponent<Navigation>();
		navigation.forwardScenes = new[] { Go("Title", "Main"), Go("Main", "GamePlay") };
		navigation.backwardScenes = new[] { Go("GamePlay", "Main"), Go("SingleGame", "Main") };
	}
}
