using NorneFen.Notice;

namespace NorneFen.UI
{
	/// <summary>
	/// Shows the notice that follows a reward.
	/// </summary>
	public class UIDlgNoticeAFContent : UIDlgCommon
	{
		public virtual void DisplayContent(NoticeAFData noticeAFData)
		{
			title = noticeAFData.title;
		}
	}
}
