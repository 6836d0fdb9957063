using UnityEngine;

// The Main scene (the lobby), where a game goes back to when it is over.
public static class MainScene
{
	public static void Build()
	{
		new GameObject("Main");
	}
}
