/*
 * Mirrors the components of one template type on the manager's GameObject in a list sorted by
 * itemId and in a dictionary keyed by guid. Each public accessor first calls BuildList if it has
 * not run yet. BuildList reloads both collections from GetComponents and then sorts them. AddItem
 * attaches a new hidden component at the index the caller gives, without re-sorting. RemoveItem
 * drops the component from both collections and destroys it immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorneFen
{
	/// <summary>
	/// Template list of certain type of item template which derived from ItemTemplate.
	/// </summary>
	public class ItemTemplateList
	{
		private List<ItemTemplate> mList = new List<ItemTemplate>();
		private Dictionary<string, ItemTemplate> mDictByGuid = new Dictionary<string, ItemTemplate>();
		
		public Type mTemplateType;			// template type
		/// <summary>
		/// Stays false until BuildList finishes loading, so every accessor rebuilds lazily on first
		/// use.
		/// </summary>
		private bool mListBuilt = false;
		
		public ItemTemplateList(Type templateType, ItemManager manager)
		{
			mTemplateType = templateType;
			mManager = manager;
		}
		
		private ItemManager mManager;
		public ItemManager manager {
			get {
				return mManager;
			}
		}
		
		public GameObject gameObject {
			get {
				return mManager ? mManager.gameObject : null;
			}
		}
		
		public int itemCount {
			get {
				if (!mListBuilt) {
					BuildList();
				}
				return mList.Count;
			}
		}
		
		public int maxId {
			get {
				if (!mListBuilt) {
					BuildList();
				}
				int result = 0;
				for (int i = 0; i < mList.Count; i++)
				{
					if (mList[i].itemId > result) result = mList[i].itemId;
				}
				return result;
			}
		}
		
		public Type templateType {
			get {
				return mTemplateType;
			}
		}
		
		public void BuildList()
		{
			mList.Clear();
			mDictByGuid.Clear();
	        Component[] templates = gameObject.GetComponents(templateType);
			if (templates == null) {
				return;
			}
			
			foreach (ItemTemplate item in templates)
			{
				mList.Add(item);
				mDictByGuid.Add(item.guid, item);
			}
			mListBuilt = true;
			// mListBuilt is set before Sort is called, so Sort does not call BuildList again.
			Sort();
		}
		
		public ItemTemplate AddItem(int index)
		{
			if (!mListBuilt) {
				BuildList();
			}
			// Instantiate template.
			ItemTemplate item = gameObject.AddComponent(templateType) as ItemTemplate;
			// The new component is hidden in the Inspector, so templates are edited only through
			// the manager.
			item.hideFlags |= HideFlags.HideInInspector;
			// Inserted at the caller's index rather than in id order; an index greater than Count
			// throws.
			mList.Insert(index, item);
			mDictByGuid.Add(item.guid, item);
			 
			return item;
		}
		
		public bool RemoveItem(ItemTemplate item)
		{
			if (!mListBuilt) {
				BuildList();
			}
			
			bool result = false;
			for (int i = 0; i < mList.Count; i++) {
				// Matching is by guid, not by reference. The dictionary entry is removed and the
				// component destroyed even if no list entry matched, in which case the result is
				// false.
				if (mList[i].guid == item.guid) {
					mList.RemoveAt(i);
					result = true;
					break;
				}
			}
			mDictByGuid.Remove(item.guid);
			GameObject.DestroyImmediate(item, true);
			return result;
		}
		
		public ItemTemplate GetByGuid(string guid)
		{
			if (!mListBuilt) {
				BuildList();
			}
			
			ItemTemplate result;
			if (!mDictByGuid.TryGetValue(guid, out result)) {
				return null;
			}
			return result;
		}
		
		public ItemTemplate GetAt(int index)
		{
			if (!mListBuilt) {
				BuildList();
			}
			if (index < 0 || index >= mList.Count) {
				return null;
			}
			// A null entry at the index (a component already destroyed) is dropped, and the index
			// is then clamped. With 3 entries and a null at index 2, it returns the entry at
			// Min(1, 2) = 1.
			if (mList[index] == null) {
				mList.RemoveAt(index);
			}
			if (mList.Count == 0) {
				return null;
			}
			return mList[Mathf.Min(mList.Count - 1, index)];
		}
		
		public ItemTemplate[] GetByName(string name)
		{
			if (!mListBuilt) {
				BuildList();
			}
			List<ItemTemplate> itemList = new List<ItemTemplate>();
			foreach (ItemTemplate item in mList) {
				if (item.itemName == name) {
					itemList.Add(item);
				}
			}
			return itemList.ToArray();
		}
		
		public ItemTemplate[] GetById(int id)
		{
			if (!mListBuilt) {
				BuildList();
			}
			List<ItemTemplate> itemList = new List<ItemTemplate>();
            foreach (ItemTemplate item in mList)
            {
                if (item.itemId == id)
                {
					itemList.Add(item);
                }
            }
			return itemList.ToArray();
		}
		
        public ItemTemplate[] GetAll()
		{
			if (!mListBuilt) {
				BuildList();
			}
			return mList.ToArray();
		}
		
		public void Sort()
		{
			if (!mListBuilt) {
				BuildList();
			}
			mList.Sort(ItemTemplateList.Compare);
		}
		

        /// <summary>
        /// - 1 if ItemTemplate a comes earlier in the template list, (for instance, when sorting)
        /// + 1 if a should come later, and 
        /// 0 if they are equal. 
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private static int Compare(ItemTemplate a, ItemTemplate b)
        {
            // Ascending by itemId: ids 3 and 7 give -4, so 3 sorts first. List.Sort is not stable,
            // so entries with equal ids may swap places.
            return a.itemId - b.itemId;
        }
	}
}
