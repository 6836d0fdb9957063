namespace PopStarArcade
{
	/// <summary>
	/// The single-weather tool's flag: set while it is active (the tool itself is not in the code);
	/// the stage flow then adds no bonus weather cell, and UIWeatherLoop replays its effect.
	/// </summary>
	public class PSAWeather
	{
		public static bool bSingleWeather;
	}
}
