/*
 * Represents one owned item: its own guid, a count, and a template that is stored only as the
 * template's guid and resolved through the ItemManager when first read. Every data update and
 * observer call is passed on to the DataManager singleton and does nothing when no DataManager
 * exists. Setting itemCount clamps the value, publishes it under "itemCount", and then calls the
 * OnChangeItemCount hook.
 */
using UnityEngine;
using System;
using NorneFen.Util;

namespace NorneFen
{
	public class ItemInstance : IDataContainer
	{
		/// <summary>
		/// Each newly constructed instance gets a fresh random GUID string.
		/// </summary>
		[DataSerializable()]
		public string itemGuid = Guid.NewGuid().ToString();
		
		/// <summary>
		/// Only this guid is serialized, not the template object, so after loading, the template
		/// getter has to look it up again.
		/// </summary>
		[DataSerializable()]
		private string mTemplateGuid = string.Empty;
		
		private DataManager.DataClass mDataClass;
		
		private int mItemCount;
		private ItemTemplate mTemplate;
		
		public ItemInstance(ItemTemplate it)
		{
			template = it;
		}
		
		public DataManager.DataClass dataClass {
			get {
				// The lookup is cached only once it succeeds; until a DataManager exists, this
				// getter keeps returning null.
				if (mDataClass == null && ManagerBase<DataManager>.instance) {
					mDataClass = ManagerBase<DataManager>.instance.GetDataClass(this);
				}
				return mDataClass;
			}
		}
		
		public string[] dataNames {
			get {
				return dataClass.dataNames;
			}
		}
		
		public void UpdateData()
		{
			if (ManagerBase<DataManager>.instance) {
				ManagerBase<DataManager>.instance.UpdateData(this);
			}
		}
		
		public void UpdateData(string dataName)
		{
			if (ManagerBase<DataManager>.instance) {
				ManagerBase<DataManager>.instance.UpdateData(this, dataName);
			}
		}
		
		public void UpdateData(string dataName, object dataValue)
		{
			if (ManagerBase<DataManager>.instance) {
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, dataValue);
			}
		}
		
		public void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration)
		{
			if (ManagerBase<DataManager>.instance) {
				ManagerBase<DataManager>.instance.UpdateData(this, dataName, fromValue, toValue, delay, duration);
			}
		}
		
		public void RegisterObserver(string dataName, IDataObserver dataObserver)
		{
			if (ManagerBase<DataManager>.instance) {
				ManagerBase<DataManager>.instance.RegisterObserver(this, dataName, dataObserver);
			}
		}
		
		public void UnregisterObserver(string dataName, IDataObserver dataObserver)
		{
			if (ManagerBase<DataManager>.instance) {
				ManagerBase<DataManager>.instance.UnregisterObserver(this, dataName, dataObserver);
			}
		}

		[DataSerializable()]
		[DataObservable()]
		public virtual int itemCount {
			get { return Mathf.Max(0, mItemCount); }
			set {
				// The comparison uses the clamped value, so setting -5 when the count is already 0
				// sends no notification and does not run the hook.
				if (mItemCount == Mathf.Max(0, value)) {
					return;
				}
				
				mItemCount = Mathf.Max(0, value);
				// Observers are notified before the subclass hook runs, so the hook sees data that
				// is already published.
				UpdateData("itemCount", mItemCount);
				OnChangeItemCount();
			}
		}
		
		[DataObservable]
		public ItemTemplate template
		{
			get {
				// Lazy resolution, e.g. after deserialization, when mTemplateGuid is set but
				// mTemplate is null; this needs the ItemManager instance to exist.
				if (mTemplate == null && mTemplateGuid != string.Empty) {
					mTemplate = ManagerBase<ItemManager>.instance.GetTemplateByGuid(mTemplateGuid);
				}
				return mTemplate;
			}
			set {
				mTemplate = value;
				// Keeps the serialized guid in step with the object; assigning null clears it to
				// an empty string.
				mTemplateGuid = mTemplate == null ? string.Empty : mTemplate.guid;
			}
		}
		
		public string name {
			get { return template == null ? null : template.name; }
		}
		
		[DataObservable()]
		public virtual bool isUsable {
			get { return true; }
		}
		
		protected virtual void OnChangeItemCount()
		{
		}
		
		public virtual void OnUseItem()
		{
		}
	}
}
