/*
 * Abstract base for a mail attachment. Subclasses supply a type name, a string-serialized value,
 * and receive and send behaviour. The IDataContainer members forward to DataManager, and each call
 * is skipped when no DataManager instance exists. mailData is set by MailData.content to point
 * back at the owning mail.
 */
using UnityEngine;
using MiniJSON;

namespace NorneFen.Mail
{
	public abstract class MailContentBase : IDataContainer
	{
		private DataManager.DataClass mDataClass;

		/// <summary>
		/// Raised by subclasses after content is received, with the owning mail.
		/// </summary>
		public EventDelegates1<MailData> onReceived = new EventDelegates1<MailData>();
		
		public MailData mailData;

		public abstract string contentType { get; }
		/// <summary>
		/// Serialized form of the content; MailContentItem reparses its fields when this is set.
		/// </summary>
		public abstract string contentValue { get; set; }
		
		[DataObservable] public abstract bool receivable { get; }
		[DataObservable] public abstract bool hasMessage { get; }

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

		/// <summary>
		/// Returns whether the content was delivered to the receiver.
		/// </summary>
		public abstract bool ReceiveContent();
		public abstract void SendContent();
		public abstract string nameAccept { get; }
	}
}
