// Stand-in for the GameAnalytics SDK for Unity (GameAnalyticsSDK), the members src/ calls (not GameAnalytics' code).
// Events are kept in sentEvents (stand-in only) instead of being sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GameAnalytics : MonoBehaviour
	{
		public static readonly List<string> sentEvents = new List<string>();

		public static void NewDesignEvent(string eventName) { sentEvents.Add(eventName); }

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			sentEvents.Add(string.Join(":", "Business", currency, amount.ToString(), itemType, itemId, cartType));
		}
	}
}
