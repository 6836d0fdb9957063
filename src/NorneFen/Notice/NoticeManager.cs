using System.Collections.Generic;
using NorneFen.Network;

namespace NorneFen.Notice
{
	/// <summary>
	/// Loads the notice list from the server page by page and keeps it newest first.
	/// </summary>
	public class NoticeManager : ManagerBase<NoticeManager>
	{
		public EventDelegates2<NoticeListRequest, NoticeListResponse> onNoticeList = new EventDelegates2<NoticeListRequest, NoticeListResponse>();
		public List<NoticeData> noticeList = new List<NoticeData>();

		protected override void Awake()
		{
			base.Awake();
			new PHNoticeList();
			new PHNoticeAFContent();
		}

		public void ClearNoticeData()
		{
			noticeList.Clear();
		}

		/// <summary>
		/// Asks for count notices from noticeSeq down (0: from the newest); with append the page is
		/// added to the list, otherwise it replaces it.
		/// </summary>
		public void RequestNoticeList(int noticeSeq, int count, bool append)
		{
			PHNoticeList.instance.RequestNoticeList(noticeSeq, count, (request, response) => OnNoticeList(request, response, append));
		}

		private void OnNoticeList(NoticeListRequest request, NoticeListResponse response, bool append)
		{
			if (response.errorCode == Network.ErrorCode.OK && response.Notices != null)
			{
				if (!append)
					noticeList.Clear();
				foreach (NoticeData notice in response.Notices)
				{
					noticeList.RemoveAll(n => n.noticeSeq == notice.noticeSeq);
					noticeList.Add(notice);
				}
				noticeList.Sort((a, b) => b.noticeSeq - a.noticeSeq);
			}
			onNoticeList.Invoke(request, response);
		}
	}
}
