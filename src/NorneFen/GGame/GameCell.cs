using NorneFen.UI;

namespace NorneFen.GGame
{
	/// <summary>
	/// View of a board cell.
	/// </summary>
	public class GameCell : UIGridItem
	{
	}
}
