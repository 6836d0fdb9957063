namespace NorneFen.Notice
{
	/// <summary>
	/// A notice with one action button, e.g. a new version to download.
	/// </summary>
	public class NoticeBLData
	{
		public string title;
		public string buttonName;
	}
}
