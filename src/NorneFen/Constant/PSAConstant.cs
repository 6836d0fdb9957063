namespace NorneFen.Constant
{
	/// <summary>
	/// The game's constants.
	/// </summary>
	public static class PSAConstant
	{
		/// <summary>
		/// A star's colour by its starType (Star0: none).
		/// </summary>
		public enum GameCell
		{
			Star0 = 0,
			Star1,
			Star2,
			Star3,
			Star4,
			Star5,
		}
	}
}
