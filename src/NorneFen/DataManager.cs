/*
 * Keeps one reflected DataClass per container type, an observer table per container instance, and
 * the id of the newest tween for each container and name pair. An update either reads the member
 * by reflection, takes a given value, or runs a numeric tween coroutine; every path ends in
 * Notify, which calls the observers registered for that name. A new tween or a direct value
 * replaces or removes the stored id, so an older coroutine finds itself stale and stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace NorneFen
{
	/// <summary>
	/// Routes values of IDataContainer members to the observers registered by member name.
	/// </summary>
	public class DataManager : ManagerBase<DataManager>
	{
		/// <summary>
		/// The [DataObservable] fields and properties of one container type.
		/// </summary>
		public class DataClass
		{
			public string[] dataNames;
			private Dictionary<string, MemberInfo> mMembers = new Dictionary<string, MemberInfo>();

			public DataClass(Type type)
			{
				var names = new List<string>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				// The walk climbs from the runtime type up to, but not including, object;
				// DeclaredOnly makes each level list only its own members.
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					var members = new List<MemberInfo>(t.GetFields(flags));
					members.AddRange(t.GetProperties(flags));
					foreach (MemberInfo member in members)
					{
						// Derived levels are visited first, so a derived member hides a base
						// member of the same name. Members lacking the attribute, counting an
						// inherited attribute, are skipped.
						if (mMembers.ContainsKey(member.Name) || !Attribute.IsDefined(member, typeof(DataObservableAttribute), true))
							continue;
						mMembers.Add(member.Name, member);
						names.Add(member.Name);
					}
				}
				// The names are ordered by level, derived first, with fields before properties at
				// each level.
				dataNames = names.ToArray();
			}

			public Type GetDataType(string dataName)
			{
				MemberInfo member;
				if (!mMembers.TryGetValue(dataName, out member))
					return null;
				// Only fields and properties were stored, so any member that is not a field is a
				// property.
				return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
			}

			/// <summary>
			/// This returns false for an unknown name, and callers then send nothing.
			/// </summary>
			public bool GetValue(object container, string dataName, out object dataValue)
			{
				dataValue = null;
				MemberInfo member;
				if (!mMembers.TryGetValue(dataName, out member))
					return false;
				dataValue = member is FieldInfo ? ((FieldInfo)member).GetValue(container) : ((PropertyInfo)member).GetValue(container, null);
				return true;
			}
		}

		private Dictionary<Type, DataClass> mDataClasses = new Dictionary<Type, DataClass>();
		/// <summary>
		/// Containers are matched by reference, so two containers that compare as equal still keep
		/// separate observer tables.
		/// </summary>
		private Dictionary<IDataContainer, Dictionary<string, List<IDataObserver>>> mObservers =
			new Dictionary<IDataContainer, Dictionary<string, List<IDataObserver>>>(ReferenceEqualityComparer.Instance);
		private Dictionary<KeyValuePair<IDataContainer, string>, int> mTweens = new Dictionary<KeyValuePair<IDataContainer, string>, int>();
		private int mLastTweenId;

		public DataClass GetDataClass(IDataContainer container)
		{
			DataClass dataClass;
			// The table is keyed by runtime type, so each subclass gets its own DataClass.
			if (!mDataClasses.TryGetValue(container.GetType(), out dataClass))
			{
				dataClass = new DataClass(container.GetType());
				mDataClasses.Add(container.GetType(), dataClass);
			}
			return dataClass;
		}

		public void UpdateData(IDataContainer container)
		{
			foreach (string dataName in GetDataClass(container).dataNames)
				UpdateData(container, dataName);
		}

		public void UpdateData(IDataContainer container, string dataName)
		{
			object dataValue;
			if (GetDataClass(container).GetValue(container, dataName, out dataValue))
				Notify(container, dataName, dataValue, null);
		}

		public void UpdateData(IDataContainer container, string dataName, object dataValue)
		{
			// Dropping the tween id makes a running tween on this name stop, so it cannot
			// overwrite this value on the next frame.
			StopTween(container, dataName);
			Notify(container, dataName, dataValue, null);
		}

		/// <summary>
		/// Pushes values going from fromValue to toValue over duration seconds, after delay seconds.
		/// </summary>
		public void UpdateData(IDataContainer container, string dataName, double fromValue, double toValue, float delay, float duration)
		{
			var key = new KeyValuePair<IDataContainer, string>(container, dataName);
			// Each tween gets a new id; storing it marks any older tween on the same pair as
			// stale.
			int tweenId = ++mLastTweenId;
			mTweens[key] = tweenId;
			StartCoroutine(ProcessTween(key, tweenId, fromValue, toValue, delay, duration));
		}

		public void RegisterObserver(IDataContainer container, string dataName, IDataObserver dataObserver)
		{
			Dictionary<string, List<IDataObserver>> byName;
			if (!mObservers.TryGetValue(container, out byName))
				mObservers.Add(container, byName = new Dictionary<string, List<IDataObserver>>());
			List<IDataObserver> list;
			if (!byName.TryGetValue(dataName, out list))
				byName.Add(dataName, list = new List<IDataObserver>());
			// A repeated registration is ignored and gets no initial value.
			if (list.Contains(dataObserver))
				return;
			list.Add(dataObserver);

			// A new observer gets the current value at once.
			object dataValue;
			// A name that is not a member still registers, but no initial value is sent.
			if (GetDataClass(container).GetValue(container, dataName, out dataValue))
				dataObserver.OnUpdateData(container, dataName, dataValue, GetDataClass(container).GetDataType(dataName));
		}

		public void UnregisterObserver(IDataContainer container, string dataName, IDataObserver dataObserver)
		{
			Dictionary<string, List<IDataObserver>> byName;
			List<IDataObserver> list;
			if (mObservers.TryGetValue(container, out byName) && byName.TryGetValue(dataName, out list))
				list.Remove(dataObserver);
		}

		public void UnregisterObserver(IDataObserver dataObserver)
		{
			foreach (var byName in mObservers.Values)
				foreach (var list in byName.Values)
					list.Remove(dataObserver);
		}

		/// <summary>
		/// The data type is chosen as the declared member type first, then the value's runtime
		/// type, and typeof(object) when the value is null.
		/// </summary>
		private void Notify(IDataContainer container, string dataName, object dataValue, Type dataType)
		{
			Dictionary<string, List<IDataObserver>> byName;
			List<IDataObserver> list;
			if (!mObservers.TryGetValue(container, out byName) || !byName.TryGetValue(dataName, out list))
				return;

			if (dataType == null)
				dataType = GetDataClass(container).GetDataType(dataName) ?? (dataValue == null ? typeof(object) : dataValue.GetType());

			// Destroyed Unity objects are pruned first. The loop runs over a copy, so observers
			// may register or unregister during a callback.
			list.RemoveAll(o => o is UnityEngine.Object && !(UnityEngine.Object)o);
			foreach (IDataObserver observer in list.ToArray())
				observer.OnUpdateData(container, dataName, dataValue, dataType);
		}

		private void StopTween(IDataContainer container, string dataName)
		{
			mTweens.Remove(new KeyValuePair<IDataContainer, string>(container, dataName));
		}

		private bool IsTweening(KeyValuePair<IDataContainer, string> key, int tweenId)
		{
			int current;
			return mTweens.TryGetValue(key, out current) && current == tweenId;
		}

		private IEnumerator ProcessTween(KeyValuePair<IDataContainer, string> key, int tweenId, double fromValue, double toValue, float delay, float duration)
		{
			// A name that is not a member tweens as double.
			Type dataType = GetDataClass(key.Key).GetDataType(key.Value) ?? typeof(double);
			if (delay > 0)
				yield return new WaitForSeconds(delay);

			// The value sent is linear in the elapsed time: going from 0 to 100 over 1 second,
			// 0.25 seconds in sends 25. The first frame sends fromValue. With a duration of 0 the
			// loop is skipped and only the final value goes out.
			for (float elapsed = 0; elapsed < duration && IsTweening(key, tweenId); elapsed += Time.deltaTime)
			{
				Notify(key.Key, key.Value, ToDataType(fromValue + (toValue - fromValue) * (elapsed / duration), dataType), dataType);
				yield return null;
			}
			// A superseded tween ends here without sending its final value.
			if (!IsTweening(key, tweenId))
				yield break;
			// The id is removed before the final Notify, so the pair no longer counts as tweening.
			mTweens.Remove(key);
			Notify(key.Key, key.Value, ToDataType(toValue, dataType), dataType);
		}

		private static object ToDataType(double value, Type dataType)
		{
			// Integer types are rounded half to even by Math.Round: 2.5 becomes 2 and 3.5 becomes
			// 4.
			if (dataType == typeof(int) || dataType == typeof(long) || dataType == typeof(short))
				return Convert.ChangeType(Math.Round(value), dataType);
			if (dataType.IsPrimitive)
				return Convert.ChangeType(value, dataType);
			// Non-primitive types such as decimal receive the boxed double unchanged.
			return value;
		}
	}
}
