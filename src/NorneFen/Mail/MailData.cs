/*
 * Holds one mail: its guid, send time, status, sender, receiver, raw text and attached content.
 * The observable fields are published through DataManager with the same forwarding members as
 * MailContentBase, each skipped when no DataManager exists. Setting content links it back to this
 * mail so its onReceived passes the right MailData.
 */
using UnityEngine;

namespace NorneFen.Mail
{
	public class MailData : IDataContainer
	{
		private DataManager.DataClass mDataClass;

		public string guid;
		[DataObservable] public System.DateTime sentTime;
		[DataObservable] public MailStatus status;
		[DataObservable] public SNS.SNSUser sender;
		[DataObservable] public SNS.SNSUser receiver;
		public string rawString;
		
		private MailContentBase mContent;
		[DataObservable] public MailContentBase content
		{
			get { return mContent; }
			set
			{
				mContent = value;
				// The back-reference lets content code, such as ReceiveContent raising onReceived,
				// reach its mail.
				if (mContent != null)
					mContent.mailData = this;
			}
		}

		/// <summary>
		/// Cached after the first successful lookup; while no DataManager exists it stays null and
		/// is retried on each access.
		/// </summary>
		public DataManager.DataClass dataClass { get { if (mDataClass == null && ManagerBase<DataManager>.instance) mDataClass = ManagerBase<DataManager>.instance.GetDataClass(this); return mDataClass; } }
		public string[] dataNames { get { return dataClass.dataNames; } }
		
		public void UpdateData() { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this); }
		public void UpdateData(string dataName) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this, dataName); }
		public void UpdateData(string dataName, object dataValue) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this, dataName, dataValue); }
		public void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UpdateData(this, dataName, fromValue, toValue, delay, duration); }
		
		public void RegisterObserver(string dataName, IDataObserver dataObserver) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.RegisterObserver(this, dataName, dataObserver); }
		public void UnregisterObserver(string dataName, IDataObserver dataObserver) { if (ManagerBase<DataManager>.instance) ManagerBase<DataManager>.instance.UnregisterObserver(this, dataName, dataObserver); }
	}
}
