/*
 * Gives the base cell manager a PSACellInfo each time it asks for a new cell info.
 */
using NorneFen.GGame;

namespace PopStarArcade
{
	/// <summary>
	/// Makes PSACellInfo cells.
	/// </summary>
	public class PSACellManager : GameCellManager
	{
		protected override GameCellInfoBase<GameCellStatus, GameCellType> NewCellInfo()
		{
			return new PSACellInfo();
		}
	}
}
