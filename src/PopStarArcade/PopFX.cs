using System;
using NorneFen.FX;

namespace PopStarArcade
{
	/// <summary>
	/// The effect of a popped star; GameFXManager picks it by popNumber and raises volume and pitch
	/// by the delta for each pop beyond it.
	/// </summary>
	[Serializable]
	public class PopFX : GameFX
	{
		public int popNumber;
		public float deltaVolume;
		public float pitch = 1f;
		public float deltaPitch;

		public void Play(FXManager host, int starType, WeatherEffect weather, float volume, float pitch)
		{
			Play(host, volume, pitch);
		}
	}
}
