/*
 * Grid cell that, when initialized, caches its owning UIItemStorage and the ItemInstance at its
 * row and column. It handles a click by running the base click first and then passing the click to
 * the storage.
 */
using UnityEngine;

namespace NorneFen.UI
{
	[AddComponentMenu("NorneFen/UI/Storage Item")]
	public class UIStorageItem : UIGridItem
	{
		protected UIItemStorage mStorage;
		protected ItemInstance mItemInstance;
		
		public UIItemStorage storage {
			get { return mStorage; }
		}
		
		public ItemInstance itemInstance {
			get { return mItemInstance; }
		}
		
		protected override void InitItem()
		{
			// The grid must be a UIItemStorage; otherwise mStorage is null.
			mStorage = mGrid as UIItemStorage;
			mItemInstance = mStorage.GetItemInstance(row, column);
			
			base.InitItem();
		}
		
		protected override void OnClickItem()
		{
			base.OnClickItem();

			mStorage.OnClickItem(this);
		}
	}
}
