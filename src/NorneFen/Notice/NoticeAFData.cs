namespace NorneFen.Notice
{
	/// <summary>
	/// The after-notice (NoticeAfterData) as its dialog shows it, shown after a reward.
	/// </summary>
	public class NoticeAFData : NoticeAfterData
	{
		public string title;
	}
}
