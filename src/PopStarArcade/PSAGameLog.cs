using System;
using System.Collections.Generic;
using UnityEngine;
using NorneFen.SNS;

namespace PopStarArcade
{
	/// <summary>
	/// The log of the game in play: the player's rank among friends at its start and end, and the
	/// retries taken. Kept in PlayerPrefs "GameLog", so a resumed game goes on with it.
	/// </summary>
	[Serializable]
	public class PSAGameLog
	{
		public const string key = "GameLog";

		public int startRank;
		public int endRank;
		public int resurrected;
		[NonSerialized] public List<SNSUser> rankUsers = new List<SNSUser>();

		public void SaveLog()
		{
			PlayerPrefs.SetString(key, startRank + "," + endRank + "," + resurrected);
		}

		/// <summary>
		/// The saved log; null when none was kept.
		/// </summary>
		public static PSAGameLog LoadLog()
		{
			string[] values = PlayerPrefs.GetString(key).Split(',');

			if (values.Length != 3)
				return null;
			return new PSAGameLog { startRank = int.Parse(values[0]), endRank = int.Parse(values[1]), resurrected = int.Parse(values[2]) };
		}
	}
}
