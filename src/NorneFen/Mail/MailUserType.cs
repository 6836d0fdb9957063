namespace NorneFen.Mail
{
	/// <summary>
	/// Who a mail goes to or comes from: a player or customer service.
	/// </summary>
	public enum MailUserType
	{
		User,
		CustomerService,
	}
}
