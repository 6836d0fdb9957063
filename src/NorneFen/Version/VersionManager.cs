namespace NorneFen.Version
{
	/// <summary>
	/// Whether a newer version of the game is out, and where to get it.
	/// </summary>
	public class VersionManager : ManagerBase<VersionManager>
	{
		public VersionDefine.GameVersionState State;
		public string VersionDownLoadURL;
	}
}
