// Stand-in for NGUI 3.x EventDelegate: a callback kept as target + method name, so that a cloned
// prefab calls its own clone's component, as in NGUI.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mRawDelegate;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		if (call.Target is MonoBehaviour mb) { mTarget = mb; mMethodName = call.Method.Name; }
		else mRawDelegate = call;
	}

	bool Matches(Callback call)
	{
		return mRawDelegate != null ? mRawDelegate.Equals(call) : (object)call.Target == mTarget && call.Method.Name == mMethodName;
	}

	public void Execute()
	{
		if (mRawDelegate != null) { mRawDelegate(); return; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { ((Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m))(); return; }
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null) list[i].Execute();
		}
	}

	// Runs the list as sender unless one of its kind (current) is already running it, as NGUI's components do.
	internal static void Execute<T>(ref T current, T sender, List<EventDelegate> list) where T : class
	{
		if (current != null) return;
		current = sender;
		try { Execute(list); } finally { current = null; }
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) { Debug.LogWarning("Attempting to add a callback to a list that's null"); return null; }
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Matches(callback)) return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}
