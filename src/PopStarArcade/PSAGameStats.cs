using System;

namespace PopStarArcade
{
	/// <summary>
	/// The player's bests over all games.
	/// </summary>
	[Serializable]
	public class PSAGameStats
	{
		public int maxScore;
		public int maxStage;
	}
}
