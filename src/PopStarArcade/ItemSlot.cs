namespace PopStarArcade
{
	/// <summary>
	/// One of the items the game reaches by name (coins, hearts, retries...): its template and the
	/// player's instance holding the count.
	/// </summary>
	public class ItemSlot
	{
		public readonly GameItem itemTemplate;
		public readonly ItemInstance itemInstance;

		public ItemSlot(ItemInstance item)
		{
			itemInstance = item;
			itemTemplate = item.gameItem;
		}

		public int itemCount
		{
			get { return itemInstance.itemCount; }
			set { itemInstance.itemCount = value; }
		}

		public void UpdateUsable()
		{
			itemInstance.UpdateUsable();
		}
	}
}
