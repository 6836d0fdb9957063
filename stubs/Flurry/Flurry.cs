// Stand-in for the (component style) Flurry Analytics plugin for Unity (FlurrySDK), the members src/ calls (not
// Flurry's code). Its object is kept across scene loads; events are kept in sentEvents (stand-in only) instead of
// being sent.
using System.Collections.Generic;
using UnityEngine;

namespace FlurrySDK
{
	public class Flurry : MonoBehaviour
	{
		public static readonly List<string> sentEvents = new List<string>();

		void Awake() { DontDestroyOnLoad(gameObject); }

		public void LogAppVersion(string version) { }
		public void StartSession(string iosApiKey, string androidApiKey) { }
		public void LogEvent(string eventName) { sentEvents.Add(eventName); }
		public void LogEvent(string eventName, Dictionary<string, string> parameters) { sentEvents.Add(eventName); }
	}
}
