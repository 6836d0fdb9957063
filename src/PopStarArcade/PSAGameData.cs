using System;
using System.Collections.Generic;
using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// The player's lasting records - the bests of all time (stats, under keyMaxScore and keyMaxStage) and
	/// of this week, kept through DataStorageManager (so on the server too) - and the log of the game in play.
	/// </summary>
	[Serializable]
	public class PSAGameData
	{
		public string keyMaxScore = "MaxScore";
		public string keyMaxStage = "MaxStage";
		public string keyLetterOpened = "LetterOpened";
		/// <summary>
		/// The letters opened so far, by their place in PSALogic.letters; kept in PlayerPrefs (e.g. "1001000").
		/// </summary>
		public List<bool> mLetterOpened = new List<bool>();
		private bool mLettersLoaded;
		[NonSerialized] public PSAGameLog gameLog;
		[NonSerialized] private StageLogic mLogStage;

		public PSAGameStats stats
		{
			get { return new PSAGameStats { maxScore = Load(keyMaxScore), maxStage = Load(keyMaxStage) }; }
		}

		public int weekMaxScore
		{
			get { return Load(weekKey); }
		}

		private static int Load(string key)
		{
			return (int)NorneFen.DataStorageManager.instance.LoadString(key).number;
		}

		private static void Save(string key, int value)
		{
			NorneFen.DataStorageManager.instance.SaveString(key, value.ToString());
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

		/// <summary>
		/// Stores when each friend was last invited, as {friend id: {"Invitation": UTC time}}, under the key the
		/// network manager reads the mail send times back from at login.
		/// </summary>
		public void SaveInvitations()
		{
			var times = new Dictionary<string, object>();
			foreach (NorneFen.SNS.SNSUser friend in NorneFen.SNS.SNSManager.instance.CloneFriendsList(false, false, false))
				if (friend.GetMailSentTime("Invitation") != DateTime.MinValue)
					times[friend.id] = new Dictionary<string, object> { { "Invitation", friend.GetMailSentTime("Invitation").ToString("u") } };
			NorneFen.DataStorageManager.instance.SaveString(NorneFen.Network.NetworkManager.instance.keyMailInfos, MiniJSON.Json.Serialize(times));
		}

		public bool IsLetterOpened(int index)
		{
			LoadLetters();
			return index < mLetterOpened.Count && mLetterOpened[index];
		}

		/// <summary>
		/// Opens letter and returns its place in letters; -1 when it is none of them or already open.
		/// </summary>
		public int OpenLetter(string letters, char letter)
		{
			LoadLetters();
			int index = letters.IndexOf(letter);

			while (mLetterOpened.Count < letters.Length)
				mLetterOpened.Add(false);
			if (index < 0 || mLetterOpened[index])
				return -1;
			mLetterOpened[index] = true;
			SaveLetters();
			return index;
		}

		public void ClearLetter()
		{
			LoadLetters();
			mLetterOpened.Clear();
			SaveLetters();
		}

		private void LoadLetters()
		{
			if (mLettersLoaded)
				return;
			mLettersLoaded = true;
			mLetterOpened.Clear();
			foreach (char opened in PlayerPrefs.GetString(keyLetterOpened))
				mLetterOpened.Add(opened == '1');
		}

		private void SaveLetters()
		{
			PlayerPrefs.SetString(keyLetterOpened, string.Concat(mLetterOpened.ConvertAll(opened => opened ? "1" : "0")));
		}

		/// <summary>
		/// Starts the log of a new game at the player's rank now.
		/// </summary>
		public void NewGame()
		{
			mLogStage = StageLogic.instance;
			gameLog = new PSAGameLog();
			gameLog.startRank = RankEffectLogic.GetSelfRank(out gameLog.rankUsers);
			gameLog.SaveLog();
		}

		/// <summary>
		/// A resumed or loaded game goes on with its log (a new one when none was kept).
		/// </summary>
		public void StartGame()
		{
			mLogStage = StageLogic.instance;
			gameLog = PSAGameLog.LoadLog();
			if (gameLog == null)
				NewGame();
		}

		/// <summary>
		/// A game started straight at Ready (no NewGame) gets its log at its first stage.
		/// </summary>
		public void NewStage()
		{
			if (gameLog == null || mLogStage != StageLogic.instance)
				NewGame();
		}

		/// <summary>
		/// Records the stage reached.
		/// </summary>
		public void EndStage()
		{
			int stage = StageLogic.instance.stage;

			if (stage > stats.maxStage)
				Save(keyMaxStage, stage);
		}

		/// <summary>
		/// At the final end of a game (not while a retry may still follow) records its score and the
		/// rank it reached.
		/// </summary>
		public void EndGame(bool retry)
		{
			if (retry)
				return;

			int score = PSALogic.instance.gameFactors.score;

			if (score > weekMaxScore)
				Save(weekKey, score);
			if (score > stats.maxScore)
				Save(keyMaxScore, score);
			if (gameLog != null) {
				gameLog.endRank = RankEffectLogic.GetSelfRank(out gameLog.rankUsers);
				gameLog.SaveLog();
			}
		}
	}
}
