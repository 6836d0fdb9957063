using System;

namespace NorneFen.UI
{
	/// <summary>
	/// Asks to spend one item: OK spends it (or its price in coins when none is owned) and closes when
	/// onUseItem accepts, Cancel raises onCancelItem and closes.
	/// </summary>
	public class UIDlgUseItem : UIDlgItem
	{
		public UILabel labelItemCount;

		[NonSerialized]
		public EventDelegates1<UIDlgUseItem> onCancelItem = new EventDelegates1<UIDlgUseItem>();
		[NonSerialized]
		public Func<UIDlgUseItem, bool> onUseItem;

		protected ItemInstance mItemInstance;

		public ItemInstance itemInstance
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

		/// <summary>
		/// An item not owned is bought for its price in coins; with fewer coins nothing is used.
		/// </summary>
		private void OnUseItem(UIDialogBase dlg, object arg)
		{
			PopStarArcade.ItemSlot coins = PopStarArcade.ItemManager.instance.coinItem;
			int price = mItemInstance == null || mItemInstance.itemCount > 0 ? 0 : ((PopStarArcade.GameItem)mItemTemplate).coins;
			if(coins.itemCount < price || onUseItem == null || !onUseItem(this)) return;
			coins.itemCount -= price;
			if(mItemInstance != null) mItemInstance.itemCount -= 1;
			CloseDialog();
		}
	}
}
