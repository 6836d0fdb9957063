using UnityEngine;

// The first scene: the logo, which moves on to Title.
public static class LogoScene
{
	public static void Build()
	{
		new GameObject("Logo").AddComponent<UILogo>();
	}
}
