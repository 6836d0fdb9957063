using System;
using System.Collections.Generic;

namespace NorneFen.SNS
{
	/// <summary>
	/// A user of the SNS (the player, a friend or the customer-service user) with the values the
	/// game stores for that user; a missing key reads as an empty value.
	/// </summary>
	public class SNSUser : IDataContainer
	{
		private DataManager.DataClass mDataClass;
		private Dictionary<string, DataStorageValue> mDatas = new Dictionary<string, DataStorageValue>();
		private Dictionary<string, DateTime> mMailSentTimes = new Dictionary<string, DateTime>();

		[DataObservable] public string id;
		[DataObservable] public string name;
		[DataObservable] public string pictureURL;
		public bool selfUser;
		public bool appFriend;
		public bool systemUser;

		public DataStorageValue this[string key]
		{
			get
			{
				DataStorageValue value;
				return mDatas.TryGetValue(key, out value) ? value : new DataStorageValue();
			}
			set
			{
				mDatas[key] = value;
				UpdateData(key, value);
			}
		}

		/// <summary>
		/// When a mail of this content type was last sent to the user; MinValue if never.
		/// </summary>
		public DateTime GetMailSentTime(string contentType)
		{
			DateTime time;
			return mMailSentTimes.TryGetValue(contentType, out time) ? time : DateTime.MinValue;
		}

		public void SetMailSentTime(string contentType, DateTime time)
		{
			mMailSentTimes[contentType] = time;
		}

		public DataManager.DataClass dataClass { get { if (mDataClass == null && ManagerBase<DataManager>.instance) mDataClass = ManagerBase<DataManager>.instance.GetDataClass(this); return mDataClass; } }
		public string[] dataNames { get { return dataClass.dataNames; } }

		public void UpdateData() { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this); }
		public void UpdateData(string dataName) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this, dataName); }
		public void UpdateData(string dataName, object dataValue) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this, dataName, dataValue); }
		public void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this, dataName, fromValue, toValue, delay, duration); }
	}
}
