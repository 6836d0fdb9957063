using System;

namespace PopStarArcade
{
	/// <summary>
	/// The save slot. Saving and loading belong to the saves issue; until then the slot stays empty.
	/// </summary>
	[Serializable]
	public class PSASaveData
	{
		public void SaveData()
		{
		}

		public void LoadData()
		{
		}

		public bool HasSavedData()
		{
			return false;
		}
	}
}
