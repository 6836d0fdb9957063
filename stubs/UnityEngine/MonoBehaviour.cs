// Stand-in for UnityEngine.MonoBehaviour and its coroutines (not Unity's code). The messages (Awake, Start, Update...)
// are found by reflection and sent by EngineHost; coroutines are stepped by EngineHost's frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awake, m_Live, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			foreach (MethodInfo m in EngineHost.FindMethods(GetType(), methodName))
				if (m.GetParameters().Length == 0 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, routine = routine, method = methodName };
			EngineHost.coroutines.Add(co);
			EngineHost.Step(co);
			return co;
		}

		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(co => co.owner == this && co.routine == routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(co => co.owner == this && co.method == methodName); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(co => co == routine); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(co => co.owner == this); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// Any repeatRate is queued, where Unity throws for a rate that is not above 0.00001.
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, next = EngineHost.frames / (double)EngineHost.FPS + time, rate = repeatRate });
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object wait;
		internal long waitFrame;
		internal double waitUntil;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the operation is done, without the values in between
		/// that Unity reports.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
	}
}
