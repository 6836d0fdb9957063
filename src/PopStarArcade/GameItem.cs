using NorneFen;
using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// The template of one of the game's items (a component of the ItemManager); itemType is the kind
	/// of item, itemFunction what a game item does when used.
	/// </summary>
	public class GameItem : ItemTemplate
	{
		public ItemType itemType = ItemType.Game;
		public GameItemFunction itemFunction;

		/// <summary>
		/// Left out of the in-game item bar.
		/// </summary>
		public bool hidden;

		public int maxCount;

		/// <summary>
		/// Price in coins.
		/// </summary>
		public int coins;

		public string shopSmallIconName;

		/// <summary>
		/// Used on a cell, chosen with the cursor.
		/// </summary>
		public bool needCell;
		public UIGridItem cursor;
	}
}
