using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// The cursor an item puts on a cell (a grid mover); it moves over the cells.
	/// </summary>
	public class PSACellCursor : UIGridMover
	{
		/// <summary>
		/// Moves to the cell keeping the spring's strength.
		/// </summary>
		public void MoveToItem(int row, int col)
		{
			MoveToItem(row, col, 0);
		}
	}
}
