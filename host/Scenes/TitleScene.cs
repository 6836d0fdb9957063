using UnityEngine;

// The Title scene: the managers the first scene holds, kept across scene loads, and the login.
public static class TitleScene
{
	public static void Build()
	{
		new GameObject("Title");
	}
}
