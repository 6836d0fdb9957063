namespace PopStarArcade
{
	/// <summary>
	/// The weather tool. Its use belongs to the weather issue; here only the flag the stage flow reads.
	/// </summary>
	public class PSAWeather
	{
		public static bool bSingleWeather;
	}
}
