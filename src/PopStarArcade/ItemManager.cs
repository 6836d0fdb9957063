using System;
using System.Collections.Generic;
using UnityEngine;
using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// The game's items: the GameItem templates on this object, one player's instance each (its count
	/// read back from PlayerPrefs), and the slots the game reaches by name.
	/// </summary>
	public class ItemManager : ItemManagerBase<ItemType>
	{
		public static new ItemManager instance
		{
			get { return ManagerBase<NorneFen.ItemManager>.instance as ItemManager; }
		}

		/// <summary>
		/// Item use is blocked while this is above 0.
		/// </summary>
		public int ignoreCountItemInput;

		public bool ignoreItemInput
		{
			get { return ignoreCountItemInput > 0; }
		}

		public ItemSlot heartItem;
		public ItemSlot coinItem;
		public ItemSlot retryItem;
		public ItemSlot saveItem;
		public ItemSlot resurrectItem;
		public ItemSlot undoItem;

		private Dictionary<ItemTemplate, ItemInstance> mItems = new Dictionary<ItemTemplate, ItemInstance>();

		protected override void Awake()
		{
			base.Awake();
			if (instance != this)
				return;

			// Every template is a GameItem; GetItemTemplates picks them by itemType.
			SetTemplateList(ItemType.Game, typeof(GameItem));
			foreach (GameItem template in GetAllItemTemplates<GameItem>())
			{
				ItemInstance item = new ItemInstance(template);
				item.itemCount = PlayerPrefs.GetInt(item.prefsKey, 0);
				mItems.Add(template, item);
			}
			heartItem = GetSlot(ItemType.Heart, GameItemFunction.None);
			coinItem = GetSlot(ItemType.Coin, GameItemFunction.None);
			retryItem = GetSlot(ItemType.Retry, GameItemFunction.None);
			saveItem = GetSlot(ItemType.Save, GameItemFunction.None);
			resurrectItem = GetSlot(ItemType.Resurrect, GameItemFunction.None);
			undoItem = GetSlot(ItemType.Game, GameItemFunction.Undo);
		}

		public override ItemTemplate[] GetItemTemplates(ItemType itemType)
		{
			return Array.FindAll(GetAllItemTemplates(), t => ((GameItem)t).itemType == itemType);
		}

		public ItemInstance GetItem(ItemTemplate template)
		{
			ItemInstance item;
			mItems.TryGetValue(template, out item);
			return item;
		}

		public override bool AddItem(ItemTemplate template, int count)
		{
			ItemInstance item = GetItem(template);
			if (item == null)
				return false;
			item.itemCount += count;
			return true;
		}

		private ItemSlot GetSlot(ItemType itemType, GameItemFunction function)
		{
			foreach (GameItem template in GetItemTemplates(itemType))
				if (template.itemFunction == function)
					return new ItemSlot(mItems[template]);
			return null;
		}
	}
}
