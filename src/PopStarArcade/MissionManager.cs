using System.Collections.Generic;
using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// Stage missions and achievements. They belong to the missions issue; until then a stage has no
	/// mission and no hook unlocks anything.
	/// </summary>
	public class MissionManager : ManagerBase<MissionManager>
	{
		public MissionData stageMission
		{
			get { return null; }
		}

		public bool stageMissionCleared
		{
			get { return false; }
		}

		public void MakeStageMission()
		{
		}

		public void SetupStageMission()
		{
		}

		public bool CheckStageMissionClear()
		{
			return false;
		}

		public bool CheckStageMissionPopCount(int starType, int popCount)
		{
			return false;
		}

		public bool StartGame(List<MissionData> achievements)
		{
			return false;
		}

		public bool EndGame(List<MissionData> achievements)
		{
			return false;
		}

		public bool EndStage(List<MissionData> achievements)
		{
			return false;
		}

		public bool EndPop(List<MissionData> achievements, int popNumber)
		{
			return false;
		}

		public bool StartWeather(List<MissionData> achievements)
		{
			return false;
		}

		public bool StopWeather(List<MissionData> achievements)
		{
			return false;
		}

		public bool EndStageMission(List<MissionData> achievements)
		{
			return false;
		}
	}
}
