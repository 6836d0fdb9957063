namespace NorneFen.Notice
{
	/// <summary>
	/// The notice shown after a reward.
	/// </summary>
	public class NoticeAFData
	{
		public string title;
	}
}
