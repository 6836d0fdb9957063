/*
 * Drives the game from standard input. It resets the engine host, registers the scenes and runs
 * one frame of "Logo". Then it reads one command per line, split at the first space into a command
 * and a trimmed argument. Each command acts on an object found by name, or prints the active scene
 * or a UI tree. EngineHost.Wait then advances game time and any errors logged since the last print
 * are echoed. The loop ends on "quit", at end of input, or when the game requests quitting.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: plays Unity's part. Boots the first scene, then reads one command a line from standard input.
public static class Program
{
	public static int Main()
	{
		EngineHost.Reset();
		Scenes.RegisterAll();
		SceneManager.LoadScene("Logo");
		EngineHost.Frame();
		// The returned count is where the next call resumes, so each logged error is printed once.
		int printedErrors = PrintErrors(0);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			if (command == "quit") break;
			// Every recognised command advances one second of game time unless wait sets another;
			// an unknown command sets zero so no time passes, and "wait 0" passes none either.
			float seconds = 1f;
			switch (command)
			{
				case "scene": Console.WriteLine(SceneManager.GetActiveScene().name); break;
				case "wait": seconds = float.Parse(arg, CultureInfo.InvariantCulture); Console.WriteLine("waited " + arg + " s"); break;
				case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Console.WriteLine("key " + arg); break;
				case "click":
				case "press":
				case "release":
					GameObject target = GameObject.Find(arg);
					if (target == null) { Console.WriteLine("not found: " + arg); break; }
					if (command == "click") EngineHost.Click(target);
					else if (command == "press") EngineHost.Press(target);
					else EngineHost.Release(target);
					Console.WriteLine(command + " " + arg);
					break;
				case "type":
					// The argument is an object name, a bar, then the text: "Name|abc" sets Name's
					// UIInput to "abc"; with no bar the lookup is skipped and "no input" is
					// printed.
					int bar = arg.IndexOf('|');
					GameObject field = bar < 0 ? null : GameObject.Find(arg.Substring(0, bar));
					UIInput input = field == null ? null : field.GetComponent<UIInput>();
					if (input == null) { Console.WriteLine("no input: " + arg); break; }
					input.value = arg.Substring(bar + 1);
					Console.WriteLine("typed " + input.value);
					break;
				case "show":
					if (arg.Length == 0) { foreach (GameObject root in EngineHost.roots) if (root.activeInHierarchy) Show(root.transform, root.name, ""); }
					else { GameObject go = GameObject.Find(arg); if (go == null) Console.WriteLine("not found: " + arg); else Show(go.transform, arg, ""); }
					break;
				default: Console.WriteLine("unknown command: " + command); seconds = 0f; break;
			}
			if (seconds > 0f) EngineHost.Wait(seconds);
			printedErrors = PrintErrors(printedErrors);
			if (EngineHost.quitRequested) { Console.WriteLine("quit by the game"); break; }
		}
		return 0;
	}

	/// <summary>
	/// printed is the index of the first error not yet written.
	/// </summary>
	static int PrintErrors(int printed)
	{
		for (; printed < EngineHost.loggedErrors.Count; printed++) Console.WriteLine("error: " + EngineHost.loggedErrors[printed]);
		return printed;
	}

	static void Show(Transform t, string path, string indent)
	{
		StringBuilder sb = new StringBuilder(indent).Append(path);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) sb.Append("  label=\"").Append(label.text).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null) sb.Append("  sprite=").Append(sprite.spriteName);
		UITexture texture = t.GetComponent<UITexture>();
		if (texture != null && texture.mainTexture != null) sb.Append("  texture=").Append(texture.mainTexture.width).Append('x').Append(texture.mainTexture.height);
		UIToggle toggle = t.GetComponent<UIToggle>();
		if (toggle != null) sb.Append("  toggle=").Append(toggle.value);
		NorneFen.UI.UIGridItem cell = t.GetComponent<NorneFen.UI.UIGridItem>();
		if (cell != null && cell.itemData != null) sb.Append("  at=").Append(cell.row).Append(',').Append(cell.column);
		UIInput input = t.GetComponent<UIInput>();
		if (input != null) sb.Append("  input=\"").Append(input.value).Append('"');
		Console.WriteLine(sb.ToString());
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			// Only children active themselves are descended; each level adds two spaces of indent
			// and a slash-joined name to the path.
			if (child.gameObject.activeSelf) Show(child, path + "/" + child.name, indent + "  ");
		}
	}
}
