using UnityEngine;
using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// The player's stock of one game item; its count is kept in PlayerPrefs.
	/// </summary>
	public class ItemInstance : NorneFen.ItemInstance
	{
		public ItemInstance(ItemTemplate it) : base(it)
		{
		}

		public GameItem gameItem
		{
			get { return template as GameItem; }
		}

		public string prefsKey
		{
			get { return "Item/" + template.itemName; }
		}

		public void UpdateUsable()
		{
			UpdateData("isUsable");
		}

		protected override void OnChangeItemCount()
		{
			PlayerPrefs.SetInt(prefsKey, itemCount);
		}
	}
}
