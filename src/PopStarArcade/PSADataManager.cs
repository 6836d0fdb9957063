using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// Holds the player's game data, the autosaved board and the save slot.
	/// </summary>
	public class PSADataManager : ManagerBase<PSADataManager>
	{
		public PSAGameData gameData = new PSAGameData();
		public PSAPlayData playData = new PSAPlayData();
		public PSASaveData saveData = new PSASaveData();
	}
}
