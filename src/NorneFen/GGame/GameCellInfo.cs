using NorneFen.UI;

namespace NorneFen.GGame
{
	/// <summary>
	/// Data of one board cell; gameCell is the view bound to it.
	/// </summary>
	[System.Serializable]
	public class GameCellInfo : UIGridItemData
	{
		public GameCell gameCell
		{
			get { return gridItem as GameCell; }
		}
	}
}
