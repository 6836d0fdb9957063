/*
 * Holds one notice record (list number, content ID, time, text and subject) and passes every
 * data-container call to the DataManager singleton. Each update and observer call is skipped when
 * no DataManager instance exists. The data class is looked up lazily and cached once found, and
 * isNew compares the notice time with the NoticeAFManager base time.
 */
using UnityEngine;
using System;

using NorneFen;
using NorneFen.Asset;
using NorneFen.Notice;

namespace NorneFen.Notice
{
	public class NoticeAfterData : IDataContainer 
	{
		DataManager.DataClass mDataClass;
		
		/// <summary>
		/// Returns null until a DataManager instance exists; the first non-null result is cached
		/// and never looked up again.
		/// </summary>
		public DataManager.DataClass dataClass
		{
			get
			{
				if(mDataClass == null && ManagerBase<DataManager>.instance)
				{
					mDataClass = ManagerBase<DataManager>.instance.GetDataClass(this);
				}
				
				return mDataClass;
			}
		}
		
		/// <summary>
		/// Unlike the members below, this reads dataClass without checking for a DataManager, so
		/// one must already exist.
		/// </summary>
		public string[] dataNames
		{
			get
			{
				return dataClass.dataNames;
			}
		}
		
		public void UpdateData()
		{
			if(ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UpdateData(this);
			}
		}
		
		public void UpdateData(string dataName)
		{
			if(ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UpdateData(this, dataName);
			}
		}
		
		public void UpdateData(string dataName, object dataValue)
		{
			if(ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, dataValue);
			}
		}
		
		public void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration)
		{
			if(ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, fromValue, toValue, delay, duration);
			}
		}
		
		public void RegisterObserver(string dataName, IDataObserver dataObserver)
		{
			if(ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.RegisterObserver(this, dataName, dataObserver);
			}
		}
		
		public void UnregisterObserver(string dataName, IDataObserver dataObserver)
		{
			if(ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UnregisterObserver(this, dataName, dataObserver);
			}
		}

		public int noticeList;
		public string noticeContentID;
		public DateTime noticeTime;
		public string noticeContent;
		public string subject;

		/// <summary>
		/// True only when noticeTime is strictly later than newBaseTime, so equal times count as
		/// old; this needs a NoticeAFManager instance.
		/// </summary>
		public bool isNew
		{
			get
			{
				return ManagerBase<NoticeAFManager>.instance.newBaseTime < noticeTime;
			}
		}
	}
}
