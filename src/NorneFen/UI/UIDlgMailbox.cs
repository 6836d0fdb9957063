namespace NorneFen.UI
{
	/// <summary>
	/// The mailbox: a dialog holding the player's mail list.
	/// </summary>
	public class UIDlgMailbox : UIDialogBase
	{
		public UIMailList mailList;
	}
}
