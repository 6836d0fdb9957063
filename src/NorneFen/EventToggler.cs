using System;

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
			if (!ManagerBase<EventManagerBase<T>>.instance)
				return;
			foreach (T e in showEvents)
				ManagerBase<EventManagerBase<T>>.instance.RegisterHandler(e, OnEvent);
			foreach (T e in hideEvents)
				ManagerBase<EventManagerBase<T>>.instance.RegisterHandler(e, OnEvent);
		}

		protected virtual void OnDestroy()
		{
			if (!ManagerBase<EventManagerBase<T>>.instance)
				return;
			foreach (T e in showEvents)
				ManagerBase<EventManagerBase<T>>.instance.UnregisterHandler(e, OnEvent);
			foreach (T e in hideEvents)
				ManagerBase<EventManagerBase<T>>.instance.UnregisterHandler(e, OnEvent);
		}

		private void OnEvent(T e, object arg)
		{
			Toggle(Array.IndexOf(showEvents, e) >= 0);
		}
	}
}
