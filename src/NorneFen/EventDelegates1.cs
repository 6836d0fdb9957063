/*
 * Callbacks taking one argument. Adding a handler that is already present does nothing, and Invoke
 * runs over a copy of the list so handlers can remove themselves while it runs.
 */
using System;
using System.Collections.Generic;

namespace NorneFen
{
	public class EventDelegates1<T>
	{
		private List<Action<T>> mDelegates = new List<Action<T>>();

		/// <summary>
		/// This is the live list, not a copy, so it must not be changed while enumerated.
		/// </summary>
		public IEnumerable<Action<T>> delegates
		{
			get { return mDelegates; }
		}

		public void Add(Action<T> callback)
		{
			if (!mDelegates.Contains(callback))
				mDelegates.Add(callback);
		}

		public void Remove(Action<T> callback)
		{
			mDelegates.Remove(callback);
		}

		public void Clear()
		{
			mDelegates.Clear();
		}

		public void Invoke(T arg)
		{
			foreach (Action<T> callback in mDelegates.ToArray())
				callback(arg);
		}
	}
}
