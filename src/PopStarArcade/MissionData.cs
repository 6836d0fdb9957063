using System;

namespace PopStarArcade
{
	/// <summary>
	/// A mission or achievement. Its table and checks belong to the missions issue; here only the
	/// members the mission view reads.
	/// </summary>
	[Serializable]
	public class MissionData
	{
		[Serializable]
		public class MissionLevel
		{
			public int targetValue;
		}

		public MissionType missionType;
		public int cellSubType;
		public int score;
		public MissionLevel[] missionLevels = new MissionLevel[0];

		public void Validate()
		{
		}
	}
}
