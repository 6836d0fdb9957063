using System;
using System.Collections.Generic;
using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// The player's lasting records: the best score of this week and of all time, the best stage,
	/// kept in PlayerPrefs under keyMaxScore/keyMaxStage and the week's key.
	/// </summary>
	[Serializable]
	public class PSAGameData
	{
		public string keyMaxScore = "MaxScore";
		public string keyMaxStage = "MaxStage";
		/// <summary>
		/// Opened letters; opening them belongs to the letters issue, so none is opened yet.
		/// </summary>
		public List<bool> mLetterOpened = new List<bool>();

		public int weekMaxScore
		{
			get { return PlayerPrefs.GetInt(weekKey, 0); }
		}

		public int maxScore
		{
			get { return PlayerPrefs.GetInt(keyMaxScore, 0); }
		}

		/// <summary>
		/// "WeekMaxScore/" and the date of this week's Monday.
		/// </summary>
		private static string weekKey
		{
			get
			{
				var today = DateTime.Today;
				return "WeekMaxScore/" + today.AddDays(-(((int)today.DayOfWeek + 6) % 7)).ToString("yyyyMMdd");
			}
		}

		public bool IsLetterOpened(int index)
		{
			return index < mLetterOpened.Count && mLetterOpened[index];
		}

		public int OpenLetter(string letters, char letter)
		{
			return -1;
		}

		public void ClearLetter()
		{
			mLetterOpened.Clear();
		}

		public void NewGame()
		{
		}

		public void StartGame()
		{
		}

		public void NewStage()
		{
		}

		/// <summary>
		/// Records the stage reached.
		/// </summary>
		public void EndStage()
		{
			int stage = StageLogic.instance.stage;

			if (stage > PlayerPrefs.GetInt(keyMaxStage, 0))
				PlayerPrefs.SetInt(keyMaxStage, stage);
		}

		/// <summary>
		/// At the final end of a game (not while a retry may still follow) records its score.
		/// </summary>
		public void EndGame(bool retry)
		{
			if (retry)
				return;

			int score = PSALogic.instance.gameFactors.score;

			if (score > weekMaxScore)
				PlayerPrefs.SetInt(weekKey, score);
			if (score > maxScore)
				PlayerPrefs.SetInt(keyMaxScore, score);
		}
	}
}
