// Stand-in only (not Unity API): the host's handle on the stand-in engine, and the engine's world and frame loop.
// Press/Release/Click live in stubs/NGUI/EngineHost.NGUI.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal const int FPS = 30;
		public static readonly List<string> loggedErrors = new List<string>();
		public static bool quitRequested;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, long>> destroyQueue = new List<KeyValuePair<Object, long>>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> sceneQueue = new List<KeyValuePair<string, AsyncOperation>>();
		internal static readonly List<Action> later = new List<Action>();
		internal static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static long frames, frameCount, levelLoadFrame;
		internal static int touchesPending, touchesDown;
		internal static GameObject touchPending, touchDown;
		internal static Scene activeScene;
		static int loading;

		internal class Invocation { public MonoBehaviour owner; public string method; public double next; public float rate; }

		public static IEnumerable<GameObject> roots { get { return objects.Where(go => go.transform.m_Parent == null).ToArray(); } }

		public static void Reset()
		{
			foreach (GameObject root in roots) DestroyNow(root);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			quitRequested = false;
			sceneBuilders.Clear(); sceneQueue.Clear(); later.Clear(); keysPending.Clear(); keysDown.Clear();
			touchesPending = touchesDown = 0;
			touchPending = touchDown = null;
			frames = frameCount = levelLoadFrame = 0;
			activeScene = default(Scene);
			WWW.inFlight.Clear();
			Application.ResetEvents();
			SceneManager.ResetEvents();
			Purchasing.UnityPurchasing.ResetStandIn();
			Advertisements.Advertisement.ResetStandIn();
			Social.best.Clear();
			Social.refuseSignIn = false;
			PlayerPrefs.Load();
			loggedErrors.Clear();
		}

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		public static void PressKey(KeyCode key) { keysPending.Add(key); }

		public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

		public static void Wait(float seconds) { RunFrames((int)Math.Ceiling(seconds * FPS - 1e-4)); }

		public static void Frame()
		{
			frameCount++;
			keysDown.Clear();
			keysDown.UnionWith(keysPending);
			keysPending.Clear();
			touchesDown = touchesPending;
			touchesPending = 0;
			touchDown = touchPending;
			touchPending = null;
			while (sceneQueue.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = sceneQueue[0];
				sceneQueue.RemoveAt(0);
				LoadScene(load.Key, load.Value);
			}
			WWW.Settle();
			Action[] actions = later.ToArray();
			later.Clear();
			foreach (Action a in actions) Try(a);
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awake || !Runs(mb)) continue;
					mb.m_Started = again = true;
					IEnumerator routine = Send(mb, "Start") as IEnumerator;
					if (routine != null && Runs(mb)) mb.StartCoroutine(routine);
				}
			}
			// Only Update and LateUpdate are sent each frame, since this stub has no FixedUpdate,
			// which Unity calls on its fixed timestep.
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.m_Started && Runs(mb)) Send(mb, "Update");
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.owner.m_Destroyed) { invokes.Remove(inv); continue; }
				if (inv.next > Time.time + 1e-6) continue;
				inv.next += inv.rate;
				if (inv.rate <= 0f) invokes.Remove(inv);
				MethodInfo m = FindMethods(inv.owner.GetType(), inv.method).FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m != null) Invoke(inv.owner, m, null);
			}
			StepCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.m_Started && Runs(mb)) Send(mb, "LateUpdate");
			StepCoroutines(true);
			// Due destructions happen at the very end of the frame, after WaitForEndOfFrame
			// coroutines have resumed, while Unity destroys objects before rendering, so such
			// coroutines there no longer see them.
			foreach (KeyValuePair<Object, long> d in destroyQueue.ToArray())
				if (d.Value <= frames) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			frames++;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy; }

		static void Try(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		static void LoadScene(string name, AsyncOperation op)
		{
			foreach (GameObject root in roots) if (!root.m_DontDestroy) DestroyNow(root);
			activeScene = new Scene(name);
			levelLoadFrame = frames;
			loading++;
			try { sceneBuilders[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { loading--; }
			foreach (GameObject go in objects.ToArray()) if (go.activeInHierarchy) ActivateObject(go); else DeactivateObject(go);
			SceneManager.RaiseLoaded(activeScene);
			if (op != null) op.m_Done = true;
		}

		// --- messages ---
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		// Methods of that name at any access level, the most derived first, up to the engine's own MonoBehaviour.
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target as Object); return null; }
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messageCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static object Send(object target, string message)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(target.GetType(), message);
			MethodInfo m;
			if (!messageCache.TryGetValue(key, out m)) messageCache[key] = m = FindMethods(key.Key, message).FirstOrDefault(x => x.GetParameters().Length == 0);
			return m == null ? null : Invoke(target, m, null);
		}

		// Awake (once) and OnEnable for every behaviour of an object that is active in the hierarchy.
		internal static void ActivateObject(GameObject go)
		{
			if (loading > 0) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || !go.activeInHierarchy) continue;
				if (!mb.m_Awake) { mb.m_Awake = true; Send(mb, "Awake"); }
				UpdateEnabled(mb);
			}
		}

		internal static void DeactivateObject(GameObject go)
		{
			if (loading > 0) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				UpdateEnabled(mb);
				StopCoroutines(co => co.owner == mb);
			}
		}

		// OnEnable / OnDisable when a behaviour's enabled-and-active state changes.
		internal static void UpdateEnabled(MonoBehaviour mb)
		{
			if (loading > 0 || !mb.m_Awake) return;
			bool live = Runs(mb);
			if (live == mb.m_Live) return;
			mb.m_Live = live;
			Send(mb, live ? "OnEnable" : "OnDisable");
		}

		// Runs a change of activity or parent, then sends the messages of every object whose activeInHierarchy changed.
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(go.transform, tree);
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now && !before[i]) ActivateObject(tree[i]);
				else if (!now && before[i]) DeactivateObject(tree[i]);
			}
		}

		internal static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children.ToArray()) Collect(child, list);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go.transform, tree);
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour) Disable((MonoBehaviour)c);
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour) Destroyed((MonoBehaviour)c);
				if (go.m_Destroyed) return;
				go.transform.Attach(null);
				foreach (GameObject g in tree)
				{
					g.m_Destroyed = true;
					objects.Remove(g);
					foreach (Component c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c); }
				}
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (comp is MonoBehaviour) { Disable((MonoBehaviour)comp); Destroyed((MonoBehaviour)comp); behaviours.Remove((MonoBehaviour)comp); }
			if ((object)comp != null) comp.m_GameObject.m_Components.Remove(comp);
			obj.m_Destroyed = true;
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_Live) { mb.m_Live = false; Send(mb, "OnDisable"); }
			StopCoroutines(co => co.owner == mb);
		}

		static void Destroyed(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_Awake) return;
			mb.m_Awake = false;
			Send(mb, "OnDestroy");
			mb.m_Destroyed = true;
		}

		// --- coroutines ---
		internal static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, co.owner); more = false; }
			if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
			co.wait = co.routine.Current;
			co.waitFrame = frameCount;
			WaitForSeconds w = co.wait as WaitForSeconds;
			if (w != null) co.waitUntil = Time.time + (double)w.seconds;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				object w = co.wait;
				bool ready = w is WaitForEndOfFrame ? true
					: w is WaitForSeconds ? Time.time + 1e-6 >= co.waitUntil
					: w is Coroutine ? ((Coroutine)w).done
					: w is WWW ? ((WWW)w).isDone
					: w is AsyncOperation ? ((AsyncOperation)w).isDone
					: frameCount > co.waitFrame;
				if (ready) Step(co);
			}
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.FindAll(match)) co.done = true;
			coroutines.RemoveAll(match);
		}
	}
}
