namespace NorneFen.UI
{
	/// <summary>
	/// Overlay shown by UIManager.StartWaiting until every waiting id has ended.
	/// </summary>
	public class UIDlgWaiting : UIDialogBase
	{
	}
}
