// Stand-in for UnityEngine.Application, Time, QualitySettings and CrashReport (not Unity's code).
// persistentDataPath is the folder named by PSA_DATA_DIR (default ./data); time is simulated, 1/30 s a frame.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { English = 10 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static bool raising;

		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.03"; } }
		public static string bundleIdentifier { get { return "local.standin.game"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string persistentDataPath { get { return Path.GetFullPath(Environment.GetEnvironmentVariable("PSA_DATA_DIR") ?? "data"); } }
		public static RuntimePlatform platform
		{
			get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>
		/// Does nothing in this stub, while Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) { }

		// Nothing is drawn, so the screenshot is a blank image of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new Texture2D(Camera.screenWidth, Camera.screenHeight).EncodeToPNG());
		}

		/// <summary>
		/// Sets quitRequested and sends OnApplicationQuit to each behaviour not yet destroyed, but
		/// frames go on running afterwards, unlike Unity, which closes the player.
		/// </summary>
		public static void Quit() { EngineHost.quitRequested = true; foreach (MonoBehaviour mb in EngineHost.behaviours.ToArray()) if (!mb.m_Destroyed) EngineHost.Send(mb, "OnApplicationQuit"); }

		internal static void Raise(string condition, string stackTrace, LogType type)
		{
			if (raising || logMessageReceived == null) return;
			raising = true;
			try { logMessageReceived(condition, stackTrace, type); }
			catch (Exception e) { EngineHost.loggedErrors.Add(e.GetType().Name + ": " + e.Message); }
			finally { raising = false; }
		}

		internal static void ResetEvents() { logMessageReceived = null; }
	}

	public static class Time
	{
		public static float time { get { return EngineHost.frames / (float)EngineHost.FPS; } }
		public static float deltaTime { get { return 1f / EngineHost.FPS; } }
		/// <summary>
		/// Simulated like time here, while Unity's counts real seconds.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return (EngineHost.frames - EngineHost.levelLoadFrame) / (float)EngineHost.FPS; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public sealed class CrashReport
	{
		public readonly DateTime time;
		public readonly string text;
		public static CrashReport[] reports { get { return new CrashReport[0]; } }
		public static void RemoveAll() { }
	}
}
