/*
 * Mail states, sent as ints; mails not ContentReceived count toward mailCount.
 */
namespace NorneFen.Mail
{
	public enum MailStatus
	{
		New,
		ContentReceived,
		Deleted,
	}
}
