namespace NorneFen.GGame
{
	/// <summary>
	/// A cell is Normal while it is on the board; Pop and Bonus take it off.
	/// </summary>
	public enum GameCellStatus
	{
		Normal = 0,
		Pop,
		Bonus,
	}
}
