namespace PopStarArcade
{
	/// <summary>
	/// The game's item description for the IAP store.
	/// </summary>
	public class PSAItemInfo
	{
	}
}
