/*
 * Grid of item slots backed by a rows × columns array of ItemInstance. Before the grid initializes
 * its list, the array must match those dimensions, or OnPreInitList throws. Each UIStorageItem
 * reads its instance from this array when it initializes. Lookups scan every cell, and Replace
 * swaps the instance in one cell and re-initializes the visible slot. Slots report clicks to
 * OnClickItem.
 */
using UnityEngine;
using System;

namespace NorneFen.UI
{
	[AddComponentMenu("NorneFen/UI/Item Storage")]
	public class UIItemStorage : UIGrid
	{
		protected ItemInstance[,] mItemInstances;
		
		protected override void OnPreInitList()
		{
			if (mItemInstances == null || mItemInstances.GetLength(0) != rows || mItemInstances.GetLength(1) != columns) {
				throw new Exception("UIItemStorage.OnPreInitList() error : itemInstances must be set to rows/columns !!!");
			}
			base.OnPreInitList();
		}
		
		public UIStorageItem GetStorageItem(ItemInstance item)
		{
			// Exhaustive iteration
			for (int row = 0; row < rows; row++) {
				for (int col = 0; col < columns; col++) {
					if (mItemInstances[row, col] == item) {
						return GetItem(row, col) as UIStorageItem;
					}
				}
			}
			return null;
		}
		public UIStorageItem GetStorageItem(ItemTemplate template)
		{
			// Exhaustive iteration
			for (int row = 0; row < rows; row++) {
				for (int col = 0; col < columns; col++) {
					// Returns the first cell in row-major order whose instance uses this template.
					if (mItemInstances[row, col] != null && mItemInstances[row, col].template == template) {
						return GetItem(row, col) as UIStorageItem;
					}
				}
			}
			return null;
		}
		
		public ItemInstance GetItemInstance(int row, int col)
		{
			// Rows or columns at or past the grid size give null, as does an unset array.
			if (mItemInstances == null || row >= rows || col >= columns) {
				return null;
			}
			return mItemInstances[row, col];
		}
		
		/// <summary>
		/// If new item is same with older one, does not replace and return null.
		/// </summary>
		public ItemInstance Replace(int row, int col, ItemInstance item) {
			ItemInstance old = mItemInstances[row, col];
			if (old == item) {
				return null;
			}
			mItemInstances[row, col] = item;
			UIStorageItem slot = GetItem(row, col) as UIStorageItem;
			if (slot != null) {
				// The slot is released and initialized again so it reads the new instance from the
				// array.
				slot._ReleaseItem();
				slot._InitItem(this, GetItemData(row, col));
			}
			return old;
		}
		
		public virtual void OnClickItem(UIStorageItem item) { Debug.Log("UIItemStorage"); }
	}
}
