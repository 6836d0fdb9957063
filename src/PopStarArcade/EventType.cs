namespace PopStarArcade
{
	/// <summary>
	/// Game events thrown through EventManager; the comment names the argument.
	/// </summary>
	public enum EventType
	{
		Stage_Intro,
		Stage_Success,
		Stage_Failure,
		Bonus_Score,		// int bonus
		Game_PopCells,		// PSACellInfo last cell
		Game_CellPop,		// PSACell
		Game_CellBonus,		// PSACell
		Game_UndoFinished,
		InventoryUpdate,
	}
}
