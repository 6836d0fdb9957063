using System;

namespace NorneFen.UI
{
	/// <summary>
	/// Asks to spend one owned item: OK spends it and closes when onUseItem accepts, Cancel raises
	/// onCancelItem and closes.
	/// </summary>
	public class UIDlgUseItem : UIDlgItem
	{
		public UILabel labelItemCount;

		[NonSerialized]
		public EventDelegates1<UIDlgUseItem> onCancelItem = new EventDelegates1<UIDlgUseItem>();
		[NonSerialized]
		public Func<UIDlgUseItem, bool> onUseItem;

		protected ItemInstance mItemInstance;

		public ItemInstance itemInstance2
		{
			set
			{
				mItemInstance = value;
				mItemTemplate = value != null ? value.template : null;
			}
		}

		protected override void Start()
		{
			base.Start();
			AddLabelButton("Button/Cancel", true, OnCancelItem);
			AddLabelButton("Button/OK", false, OnUseItem);
		}

		protected override void RefreshItem()
		{
			base.RefreshItem();
			if(labelItemCount && mItemInstance != null) labelItemCount.text = mItemInstance.itemCount.ToString();
		}

		private void OnCancelItem(UIDialogBase dlg, object arg)
		{
			onCancelItem.Invoke(this);
		}

		private void OnUseItem(UIDialogBase dlg, object arg)
		{
			if(onUseItem == null || !onUseItem(this)) return;
			if(mItemInstance != null) mItemInstance.itemCount -= 1;
			CloseDialog();
		}
	}
}
