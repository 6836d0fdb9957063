/*
 * Callbacks taking two arguments; LogicStatusBase raises onChangeStatus(prev, next) through this
 * class.
 */
using System;
using System.Collections.Generic;

namespace NorneFen
{
	public class EventDelegates2<T1, T2>
	{
		private List<Action<T1, T2>> mDelegates = new List<Action<T1, T2>>();

		public void Add(Action<T1, T2> callback)
		{
			if (!mDelegates.Contains(callback))
				mDelegates.Add(callback);
		}

		public void Remove(Action<T1, T2> callback)
		{
			mDelegates.Remove(callback);
		}

		/// <summary>
		/// A handler added during Invoke first runs on the next Invoke, because the loop walks a
		/// copy.
		/// </summary>
		public void Invoke(T1 arg1, T2 arg2)
		{
			foreach (Action<T1, T2> callback in mDelegates.ToArray())
				callback(arg1, arg2);
		}
	}
}
