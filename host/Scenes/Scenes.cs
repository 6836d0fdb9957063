using UnityEngine;

// Registers every scene builder under the name the game's code loads it by.
public static class Scenes
{
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("Logo", LogoScene.Build);
		EngineHost.RegisterScene("Title", TitleScene.Build);
		EngineHost.RegisterScene("Main", MainScene.Build);
		EngineHost.RegisterScene("GamePlay", GamePlayScene.BuildGamePlay);
		EngineHost.RegisterScene("SingleGame", GamePlayScene.BuildSingleGame);
	}
}
