using System;

namespace PopStarArcade
{
	/// <summary>
	/// The autosave of the board in play. Saving and restoring belong to the saves issue; until then
	/// nothing is kept and there is nothing to resume.
	/// </summary>
	[Serializable]
	public class PSAPlayData
	{
		public void SaveData()
		{
		}

		public void SaveData(bool withBoard)
		{
		}

		public void LoadData(bool withBoard)
		{
		}

		public void ParseCellString(string cellString)
		{
		}

		public void ClearData()
		{
		}

		public bool HasSavedData()
		{
			return false;
		}
	}
}
