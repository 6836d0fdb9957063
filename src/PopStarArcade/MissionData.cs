using System;

namespace PopStarArcade
{
	/// <summary>
	/// A mission (a row of the mission table): a stage mission from its stage on, or an achievement
	/// unlocked level by level. title takes the level's target as {0}.
	/// </summary>
	[Serializable]
	public class MissionData
	{
		[Serializable]
		public class MissionLevel
		{
			public int targetValue;
		}

		public int stage;
		public MissionType missionType;
		public int cellSubType;
		public int score;
		public MissionLevel[] missionLevels = new MissionLevel[0];
		public string title;
		/// <summary>
		/// The achievement levels unlocked.
		/// </summary>
		[NonSerialized] public int level;

		/// <summary>
		/// A mission of any colour (0) takes one of the stage's colours.
		/// </summary>
		public void Validate()
		{
			int maxStarTypes = PSALogic.instance.maxStarTypes;

			if (cellSubType < 1 || cellSubType > maxStarTypes)
				cellSubType = UnityEngine.Random.Range(1, maxStarTypes + 1);
		}
	}
}
