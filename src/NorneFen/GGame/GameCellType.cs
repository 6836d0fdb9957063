namespace NorneFen.GGame
{
	/// <summary>
	/// The numbers are those of the cell strings ("0:-1/5:3" is a star of colour 3, "0:-1/6:0/2" a weather cell).
	/// </summary>
	public enum GameCellType
	{
		Star = 5,
		Weather = 6,
		Letter = 7,
	}
}
