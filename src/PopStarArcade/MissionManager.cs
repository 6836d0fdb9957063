using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// Stage missions and achievements from the mission table (Resources/&lt;missionFile&gt;). A stage's
	/// mission is that of the last Stage line not above the stage; completing it adds its reward. The
	/// game's hooks unlock achievement levels (kept in PlayerPrefs) and hand the unlocked ones back.
	/// </summary>
	public class MissionManager : ManagerBase<MissionManager>
	{
		public string missionFile = "Missions.txt";

		private List<string[]> mStageRows;
		private List<MissionData> mAchievements;
		private MissionData mStageMission;
		private bool mStageMissionCleared;
		private int mStageStartScore;

		public MissionData stageMission
		{
			get { return mStageMission; }
		}

		public bool stageMissionCleared
		{
			get { return mStageMissionCleared; }
		}

		public void MakeStageMission()
		{
			string[] row = null;

			ReadTable();
			foreach (var values in mStageRows) {
				if (int.Parse(values[1]) <= StageLogic.instance.stage)
					row = values;
			}
			mStageMission = row == null ? null : NewMission(row);
			if (mStageMission != null)
				mStageMission.Validate();
			mStageMissionCleared = false;
			mStageStartScore = PSALogic.instance.gameFactors.score;
		}

		/// <summary>
		/// Takes the mission back from the resumed play data.
		/// </summary>
		public void SetupStageMission()
		{
			var playData = PSADataManager.instance.playData;

			mStageMission = playData.mission;
			mStageMissionCleared = playData.missionCleared;
			mStageStartScore = PSALogic.instance.gameFactors.score;
		}

		/// <summary>
		/// True once, when no star of the mission's colour is left.
		/// </summary>
		public bool CheckStageMissionClear()
		{
			var dataArray = PSALogic.instance.gameGrid.dataArray;

			if (mStageMission == null || mStageMissionCleared || mStageMission.missionType != MissionType.ClearTypedCell || dataArray == null)
				return false;
			foreach (PSACellInfo cellInfo in dataArray) {
				if (cellInfo.isStar && cellInfo.starType == mStageMission.cellSubType)
					return false;
			}
			return CompleteStageMission();
		}

		/// <summary>
		/// True once, when a pop of the mission's colour reaches its count.
		/// </summary>
		public bool CheckStageMissionPopCount(int starType, int popCount)
		{
			if (mStageMission == null || mStageMissionCleared || mStageMission.missionType != MissionType.PopCount
				|| starType != mStageMission.cellSubType || popCount < mStageMission.missionLevels[0].targetValue)
				return false;
			return CompleteStageMission();
		}

		private bool CompleteStageMission()
		{
			mStageMissionCleared = true;
			PSALogic.instance.gameFactors.AddScore(mStageMission.score, PSAScoreType.Mission);
			return true;
		}

		public bool StartGame(List<MissionData> achievements)
		{
			return Unlock(achievements, MissionType.PlayGame, Count(MissionType.PlayGame));
		}

		public bool EndGame(List<MissionData> achievements)
		{
			return Unlock(achievements, MissionType.GameScore, PSALogic.instance.gameFactors.score);
		}

		public bool EndStage(List<MissionData> achievements)
		{
			bool unlocked = Unlock(achievements, MissionType.StageScore, PSALogic.instance.gameFactors.score - mStageStartScore);

			if (PSALogic.instance.restCellCount == 0)
				unlocked |= Unlock(achievements, MissionType.AllClears, Count(MissionType.AllClears));
			return unlocked;
		}

		public bool EndPop(List<MissionData> achievements, int popNumber)
		{
			return Unlock(achievements, MissionType.PopCount, popNumber);
		}

		/// <summary>
		/// No achievement counts weather starts; a weather's score counts when it stops.
		/// </summary>
		public bool StartWeather(List<MissionData> achievements)
		{
			return false;
		}

		public bool StopWeather(List<MissionData> achievements)
		{
			return Unlock(achievements, MissionType.WeatherScore, GameFXManager.instance.weatherScore);
		}

		public bool EndStageMission(List<MissionData> achievements)
		{
			return Unlock(achievements, MissionType.MissionClear, Count(MissionType.MissionClear));
		}

		/// <summary>
		/// Counts one more of type (games played, missions completed...) and returns the count.
		/// </summary>
		private int Count(MissionType type)
		{
			string key = "Mission/Count/" + type;
			int count = PlayerPrefs.GetInt(key, 0) + 1;

			PlayerPrefs.SetInt(key, count);
			return count;
		}

		/// <summary>
		/// Unlocks the levels of the type's achievements that value reaches.
		/// </summary>
		private bool Unlock(List<MissionData> achievements, MissionType type, int value)
		{
			bool unlocked = false;

			ReadTable();
			foreach (var achievement in mAchievements) {
				if (achievement.missionType != type)
					continue;
				string key = "Mission/Level/" + type;
				int level = PlayerPrefs.GetInt(key, 0);

				if (level >= achievement.missionLevels.Length || value < achievement.missionLevels[level].targetValue)
					continue;
				while (level < achievement.missionLevels.Length && value >= achievement.missionLevels[level].targetValue)
					level++;
				PlayerPrefs.SetInt(key, achievement.level = level);
				achievements.Add(achievement);
				unlocked = true;
			}
			return unlocked;
		}

		private void ReadTable()
		{
			if (mStageRows != null)
				return;
			mStageRows = new List<string[]>();
			mAchievements = new List<MissionData>();
			bool header = true;

			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", missionFile))) {
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				var values = line.Split(new[] { ',' }, 7);
				if (header)
					header = false;
				else if (values[0] == MissionScope.Stage.ToString())
					mStageRows.Add(values);
				else
					mAchievements.Add(NewMission(values));
			}
		}

		private static MissionData NewMission(string[] values)
		{
			var mission = new MissionData();

			mission.stage = int.Parse(values[1]);
			mission.missionType = (MissionType)Enum.Parse(typeof(MissionType), values[2]);
			mission.cellSubType = int.Parse(values[3]);
			mission.score = int.Parse(values[4]);
			mission.missionLevels = Array.ConvertAll(values[5].Split(';'), target => new MissionData.MissionLevel { targetValue = int.Parse(target) });
			mission.title = values[6];
			return mission;
		}
	}
}
