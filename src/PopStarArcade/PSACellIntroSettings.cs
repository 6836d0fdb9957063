using System;

namespace PopStarArcade
{
	/// <summary>
	/// The drop-in of a new board: cells start height above their place, bottom rows first.
	/// </summary>
	[Serializable]
	public class PSACellIntroSettings
	{
		public float height = 600f;
		public float rowDelay = 0.04f;
		public float columnDelay = 0.02f;
	}
}
