/*
 * Handlers are kept per event value, each at most once for that event. ThrowEvent calls them at
 * once, in registration order, over a copy of that event's list, so a handler may unregister
 * itself or others while it runs. No event is queued.
 */
using System;
using System.Collections.Generic;

namespace NorneFen
{
	/// <summary>
	/// Typed game events: ThrowEvent calls the handlers registered for that event at once.
	/// </summary>
	public class EventManagerBase<T> : ManagerBase<EventManagerBase<T>>
	{
		private Dictionary<T, List<Action<T, object>>> mHandlers = new Dictionary<T, List<Action<T, object>>>();

		public void RegisterHandler(T eventType, Action<T, object> handler)
		{
			List<Action<T, object>> list;
			// An event's list is made on its first registration and stays in the dictionary even
			// when emptied.
			if (!mHandlers.TryGetValue(eventType, out list))
				mHandlers.Add(eventType, list = new List<Action<T, object>>());
			if (!list.Contains(handler))
				list.Add(handler);
		}

		public void UnregisterHandler(T eventType, Action<T, object> handler)
		{
			List<Action<T, object>> list;
			if (mHandlers.TryGetValue(eventType, out list))
				list.Remove(handler);
		}

		public void ThrowEvent(T eventType)
		{
			ThrowEvent(eventType, null);
		}

		public void ThrowEvent(T eventType, object arg)
		{
			List<Action<T, object>> list;
			// An event that has never had a handler registered is dropped silently.
			if (!mHandlers.TryGetValue(eventType, out list))
				return;
			foreach (Action<T, object> handler in list.ToArray())
				handler(eventType, arg);
		}
	}
}
