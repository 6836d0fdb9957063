/*
 * Forwards each data call to the DataManager singleton, passing itself as the container. When no
 * DataManager exists, every update and observer call does nothing and dataClass stays null.
 */
using UnityEngine;

namespace NorneFen
{
	/// <summary>
	/// Component whose [DataObservable] members are published through DataManager.
	/// </summary>
	public class DataContainer : MonoBehaviour, IDataContainer
	{
		private DataManager.DataClass mDataClass;

		public DataManager.DataClass dataClass
		{
			get
			{
				// The class is cached after the first lookup that succeeds; until a DataManager
				// exists, each get tries again.
				if (mDataClass == null && ManagerBase<DataManager>.instance)
					mDataClass = ManagerBase<DataManager>.instance.GetDataClass(this);
				return mDataClass;
			}
		}

		public string[] dataNames
		{
			// This throws if no DataManager exists yet, because dataClass is still null.
			get { return dataClass.dataNames; }
		}

		public void UpdateData()
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this);
		}

		public void UpdateData(string dataName)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this, dataName);
		}

		public void UpdateData(string dataName, object dataValue)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, dataValue);
		}

		/// <summary>
		/// Values run from fromValue to toValue after the delay; a later update to the same name
		/// ends this run.
		/// </summary>
		public void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, fromValue, toValue, delay, duration);
		}

		public void RegisterObserver(string dataName, IDataObserver dataObserver)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.RegisterObserver(this, dataName, dataObserver);
		}

		public void UnregisterObserver(string dataName, IDataObserver dataObserver)
		{
			if (ManagerBase<DataManager>.instance)
				ManagerBase<DataManager>.instance.UnregisterObserver(this, dataName, dataObserver);
		}
	}
}
