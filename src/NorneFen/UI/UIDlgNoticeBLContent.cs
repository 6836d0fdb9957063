using NorneFen.Notice;

namespace NorneFen.UI
{
	/// <summary>
	/// Shows a notice with one action button.
	/// </summary>
	public class UIDlgNoticeBLContent : UIDlgCommon
	{
		public virtual void DisplayContent(NoticeBLData noticeBLData)
		{
			title = noticeBLData.title;
		}
	}
}
