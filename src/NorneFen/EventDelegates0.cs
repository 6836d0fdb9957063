using System;
using System.Collections.Generic;

namespace NorneFen
{
	/// <summary>
	/// Multicast callback list; a handler is held once, and handlers may remove themselves while invoked.
	/// </summary>
	public class EventDelegates0
	{
		private List<Action> mDelegates = new List<Action>();

		public void Add(Action callback)
		{
			if (!mDelegates.Contains(callback))
				mDelegates.Add(callback);
		}

		public void Remove(Action callback)
		{
			mDelegates.Remove(callback);
		}

		public void Invoke()
		{
			foreach (Action callback in mDelegates.ToArray())
				callback();
		}
	}
}
