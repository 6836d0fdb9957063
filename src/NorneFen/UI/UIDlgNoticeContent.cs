using NorneFen.Network;
using NorneFen.Notice;

namespace NorneFen.UI
{
	/// <summary>
	/// Shows one notice: the subject at once, the content when the server has sent it.
	/// </summary>
	public class UIDlgNoticeContent : UIDlgCommon
	{
		private NoticeData mNoticeData;

		public NoticeData noticeData
		{
			get { return mNoticeData; }
			set
			{
				mNoticeData = value;
				title = mNoticeData.subject;
				text = string.Empty;
				PHNoticeAFContent.instance.RequestNoticeAFContent(mNoticeData.noticeId, OnNoticeContent);
			}
		}

		private void OnNoticeContent(NoticeAFContentRequest request, NoticeAFContentResponse response)
		{
			if (response.errorCode == Network.ErrorCode.OK)
				DisplayContent(response.Content);
		}

		protected virtual void DisplayContent(string content)
		{
			text = content;
		}
	}
}
