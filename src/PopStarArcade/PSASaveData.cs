using System;
using System.IO;

namespace PopStarArcade
{
	/// <summary>
	/// The save slot the save item fills (SaveData.json under persistentDataPath): the stage and the
	/// score. Loading it goes on with the stage after the saved one.
	/// </summary>
	[Serializable]
	public class PSASaveData
	{
		private const string fileName = "SaveData.json";

		public int stage;
		public int score;

		public void SaveData()
		{
			stage = StageLogic.instance.stage;
			score = PSALogic.instance.gameFactors.finalScore;
			PSAPlayData.Write(fileName, this);
		}

		public void LoadData()
		{
			if (!PSAPlayData.Read(fileName, this))
				return;
			StageLogic.instance.stage = stage;
			PSALogic.instance.gameFactors.SetScore(score);
		}

		public bool HasSavedData()
		{
			return File.Exists(PSAPlayData.GetPath(fileName));
		}
	}
}
