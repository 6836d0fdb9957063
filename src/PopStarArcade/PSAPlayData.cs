using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using MiniJSON;
using NorneFen.GGame;

namespace PopStarArcade
{
	/// <summary>
	/// The autosave of the game in play (PlayData.json under persistentDataPath): stage, score, the
	/// stage mission, the running weather and, with the board, every cell and the undo history.
	/// The board is a cell string as Tutorial.cs writes one: per cell, row by row, "status:-1/type:subType"
	/// and for a weather cell "/weather", for a letter cell "/letter", each ended by '|'.
	/// </summary>
	[Serializable]
	public class PSAPlayData
	{
		public int stage;
		public int score;
		public string board;
		public List<object> actions;
		public MissionData mission;
		public bool missionCleared;
		public WeatherEffect weather;
		public float weatherDuration;
		public int weatherScore;

		private const string fileName = "PlayData.json";

		public void SaveData()
		{
			SaveData(true);
		}

		public void SaveData(bool withBoard)
		{
			var logic = PSALogic.instance;
			var fx = GameFXManager.instance;

			// A game no longer running (ended or given up) is not kept for a resume.
			if (!logic.isActive)
				return;
			if (StageLogic.instance)
				stage = StageLogic.instance.stage;
			score = logic.gameFactors.finalScore;
			mission = MissionManager.instance.stageMission;
			missionCleared = MissionManager.instance.stageMissionCleared;
			weather = fx && fx.currentWeatherFX != null && fx.currentWeatherFX.isAlive ? fx.weather : WeatherEffect.None;
			weatherDuration = weather != WeatherEffect.None ? fx.currentWeatherFX.duration : 0f;
			weatherScore = weather != WeatherEffect.None ? fx.weatherScore : 0;
			if (withBoard) {
				board = MakeCellString();
				actions = GameAction.ToJson(logic.gameActions);
			}
			Write(fileName, this);
		}

		/// <summary>
		/// Restores the stage and the score; withBoard also the cells, the undo history and the weather.
		/// </summary>
		public void LoadData(bool withBoard)
		{
			if (!Read(fileName, this))
				return;
			StageLogic.instance.stage = stage;
			PSALogic.instance.gameFactors.SetScore(score);
			if (!withBoard)
				return;
			ParseCellString(board);
			GameAction.FromJson(actions, PSALogic.instance.gameActions);
			if (weather != WeatherEffect.None) {
				GameFXManager.instance.PlayWeather(weather, weatherDuration, true);
				GameFXManager.instance.weatherScore = weatherScore;
			}
		}

		public void ParseCellString(string cellString)
		{
			var grid = PSALogic.instance.gameGrid;
			string[] cells = cellString.Split('|');

			for (int i = 0; i < grid.rows * grid.columns && i < cells.Length; i++) {
				var cellInfo = grid.GetCellInfo(i / grid.columns, i % grid.columns);
				string[] parts = cells[i].Trim().Split('/');
				string[] type = parts[1].Split(':');

				cellInfo.subType = int.Parse(type[1]);
				cellInfo.weather = WeatherEffect.None;
				cellInfo.letter = '\0';
				if ((GameCellType)int.Parse(type[0]) == GameCellType.Weather)
					cellInfo.weather = (WeatherEffect)int.Parse(parts[2]);
				else if ((GameCellType)int.Parse(type[0]) == GameCellType.Letter)
					cellInfo.letter = parts[2][0];
				cellInfo.cellType = (GameCellType)int.Parse(type[0]);
				cellInfo.cellStatus = (GameCellStatus)int.Parse(parts[0].Split(':')[0]);
			}
		}

		private string MakeCellString()
		{
			var grid = PSALogic.instance.gameGrid;
			var cells = new StringBuilder();

			foreach (PSACellInfo cellInfo in grid.dataArray) {
				cells.Append((int)cellInfo.cellStatus).Append(":-1/").Append((int)cellInfo.cellType).Append(':').Append(cellInfo.subType);
				if (cellInfo.cellType == GameCellType.Weather)
					cells.Append('/').Append((int)cellInfo.weather);
				else if (cellInfo.cellType == GameCellType.Letter)
					cells.Append('/').Append(cellInfo.letter);
				cells.Append('|');
			}
			return cells.ToString();
		}

		public void ClearData()
		{
			File.Delete(GetPath(fileName));
		}

		public bool HasSavedData()
		{
			return File.Exists(GetPath(fileName));
		}

		internal static string GetPath(string file)
		{
			return Path.Combine(Application.persistentDataPath, file);
		}

		/// <summary>
		/// Writes the public fields of data as JSON.
		/// </summary>
		internal static void Write(string file, object data)
		{
			var fields = new Dictionary<string, object>();

			Converter.SerializeClass(fields, data);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(GetPath(file), Json.Serialize(fields));
		}

		internal static bool Read(string file, object data)
		{
			if (!File.Exists(GetPath(file)))
				return false;
			Converter.DeserializeClass((Dictionary<string, object>)Json.Deserialize(File.ReadAllText(GetPath(file))), data);
			return true;
		}
	}
}
