// Stand-in for UnityEngine.SceneManagement (not Unity's code): scenes are built by the builders registered with
// EngineHost.RegisterScene; a load happens at the start of the next frame.
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return EngineHost.activeScene; }

		public static void LoadScene(string sceneName) { Queue(sceneName, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName, new AsyncOperation()); }

		static AsyncOperation Queue(string sceneName, AsyncOperation op)
		{
			if (sceneName == null || !EngineHost.sceneBuilders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			EngineHost.sceneQueue.Add(new System.Collections.Generic.KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		internal static void RaiseLoaded(Scene scene)
		{
			if (sceneLoaded == null) return;
			foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
			{
				// Every load reports LoadSceneMode.Single to the handlers here, since this stub
				// has no additive loading, whereas Unity passes the mode the scene was loaded
				// with.
				try { handler(scene, LoadSceneMode.Single); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}

		internal static void ResetEvents() { sceneLoaded = null; }
	}
}
