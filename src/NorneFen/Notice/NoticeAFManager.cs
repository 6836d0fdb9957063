using System;
using NorneFen.Network;
using NorneFen.UI;

namespace NorneFen.Notice
{
	/// <summary>
	/// Fetches the after-reward notice (noticeId) from the server and shows it in its dialog; after-notices
	/// after newBaseTime count as new.
	/// </summary>
	public class NoticeAFManager : ManagerBase<NoticeAFManager>
	{
		public DateTime newBaseTime;
		public string noticeId;
		public UIDlgNoticeAFContent dialog;

		public void RequestNoticeAF()
		{
			PHNoticeAFContent.instance.RequestNoticeAFContent(noticeId, OnNoticeAFContent);
		}

		private void OnNoticeAFContent(NoticeAFContentRequest request, NoticeAFContentResponse response)
		{
			if (response.errorCode != Network.ErrorCode.OK)
				return;
			UIDlgNoticeAFContent dlg = Util.Generic.OpenDialog<UIDlgNoticeAFContent>(dialog);
			dlg.DisplayContent(new NoticeAFData { title = response.Content });
		}
	}
}
