using System;
using NorneFen.FX;

namespace PopStarArcade
{
	/// <summary>
	/// A running weather. Acting on the cells and scoring belong to the weather issue; here it only
	/// runs its effect for duration.
	/// </summary>
	[Serializable]
	public class WeatherFX : GameFX
	{
		public WeatherEffect weather;
		public float scorePerSecond;

		public bool isAlive
		{
			get { return isPlaying; }
		}
	}
}
