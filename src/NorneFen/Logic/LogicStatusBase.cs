using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace NorneFen.Logic
{
	/// <summary>
	/// Status machine: entering status X raises onChangeStatus(prev, X), calls OnEnterX(), runs the
	/// registered sub logic and the coroutine ProcessX() (both found by name, any access level), then
	/// moves to GetNextStatus(X) when that differs from X.
	/// </summary>
	public class LogicStatusBase<S> : DataContainer where S : struct, Enum
	{
		public EventDelegates2<S, S> onChangeStatus = new EventDelegates2<S, S>();

		private S mStatus;
		private bool mActive;
		private int mEnterCount;
		private UnityEngine.Coroutine mProcess;
		private Dictionary<S, (Action enter, Action leave, Func<bool> active)> mSubLogics = new Dictionary<S, (Action, Action, Func<bool>)>();
		private static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

		public S status
		{
			get { return mStatus; }
		}

		public bool isActive
		{
			get { return mActive; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Activates the logic; unless OnEnterLogic enters a status itself, it starts from the first (None) status.
		/// </summary>
		public void EnterLogic()
		{
			mActive = true;
			int enterCount = mEnterCount;
			OnEnterLogic();
			if (enterCount == mEnterCount)
				EnterStatus(default(S));
		}

		public void LeaveLogic()
		{
			StopProcess();
			++mEnterCount;
			mActive = false;
			OnLeaveLogic();
		}

		public virtual void OnEnterLogic()
		{
		}

		public virtual void OnLeaveLogic()
		{
		}

		/// <summary>
		/// The next value of the enum; the last value stays.
		/// </summary>
		public virtual S GetNextStatus(S status)
		{
			S next = (S)Enum.ToObject(typeof(S), Convert.ToInt64(status) + 1);
			return Enum.IsDefined(typeof(S), next) ? next : status;
		}

		/// <summary>
		/// While in status, the sub logic runs (EnterLogic) until it leaves its logic, or this logic leaves the status.
		/// </summary>
		protected void RegisterSubLogic<S2>(S status, LogicStatusBase<S2> subLogic) where S2 : struct, Enum
		{
			mSubLogics[status] = (subLogic.EnterLogic, subLogic.LeaveLogic, () => subLogic && subLogic.isActive);
		}

		public void EnterStatus(S status)
		{
			StopProcess();
			(Action enter, Action leave, Func<bool> active) left;
			if (mSubLogics.TryGetValue(mStatus, out left) && left.active())
				left.leave();
			S prevStatus = mStatus;
			mStatus = status;
			int enterCount = ++mEnterCount;

			onChangeStatus.Invoke(prevStatus, status);
			if (enterCount != mEnterCount)
				return;

			CallByName("OnEnter" + status);
			if (enterCount != mEnterCount)
				return;

			(Action enter, Action leave, Func<bool> active) subLogic;
			bool hasSubLogic = mSubLogics.TryGetValue(status, out subLogic);
			IEnumerator process = CallByName("Process" + status) as IEnumerator;
			if (!hasSubLogic && process == null)
			{
				EnterNextStatus(status);
				return;
			}

			UnityEngine.Coroutine coroutine = StartCoroutine(ProcessStatus(status, enterCount, hasSubLogic ? subLogic.enter : null, subLogic.active, process));
			if (enterCount == mEnterCount)
				mProcess = coroutine;
		}

		private IEnumerator ProcessStatus(S status, int enterCount, Action enterSubLogic, Func<bool> subLogicActive, IEnumerator process)
		{
			if (enterSubLogic != null)
			{
				enterSubLogic();
				while (subLogicActive())
					yield return null;
			}
			if (process != null)
			{
				while (process.MoveNext())
					yield return process.Current;
			}
			if (enterCount != mEnterCount)
				yield break;
			mProcess = null;
			EnterNextStatus(status);
		}

		private void EnterNextStatus(S status)
		{
			S nextStatus = GetNextStatus(status);
			if (!EqualityComparer<S>.Default.Equals(nextStatus, status))
				EnterStatus(nextStatus);
		}

		private void StopProcess()
		{
			if (mProcess != null)
				StopCoroutine(mProcess);
			mProcess = null;
		}

		private object CallByName(string methodName)
		{
			MethodInfo method;
			string key = GetType().FullName + "." + methodName;
			if (!sMethods.TryGetValue(key, out method))
			{
				method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				sMethods[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}
	}
}
