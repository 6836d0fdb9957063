using System;
using System.Linq;

namespace NorneFen
{
	/// <summary>
	/// Shows its targets when one of showEvents is thrown and hides them on one of hideEvents.
	/// </summary>
	public class EventToggler<T> : Toggler
	{
		public T[] showEvents = new T[0];
		public T[] hideEvents = new T[0];

		protected override void OnInitialize()
		{
			base.OnInitialize();
			Register(true);
		}

		protected virtual void OnDestroy()
		{
			Register(false);
		}

		private void Register(bool register)
		{
			EventManagerBase<T> events = ManagerBase<EventManagerBase<T>>.instance;
			if (!events)
				return;
			foreach (T e in showEvents.Concat(hideEvents))
			{
				if (register)
					events.RegisterHandler(e, OnEvent);
				else
					events.UnregisterHandler(e, OnEvent);
			}
		}

		private void OnEvent(T e, object arg)
		{
			Toggle(Array.IndexOf(showEvents, e) >= 0);
		}
	}
}
