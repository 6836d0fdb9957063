using System;
using NorneFen.FX;

namespace PopStarArcade
{
	/// <summary>
	/// Celebration of a big pop; GameFXManager picks the one with the largest popCount not above the chain.
	/// </summary>
	[Serializable]
	public class CellEventFX : GameFX2
	{
		public int popCount;

		public void Play(FXManager host, int starType)
		{
			Play(host);
		}
	}
}
