using System;

namespace NorneFen.Notice
{
	/// <summary>
	/// One notice of the list; sequence numbers count up from 1, the newest is the highest.
	/// </summary>
	public class NoticeData
	{
		public int noticeSeq;
		public string noticeId;
		public DateTime noticedTime;
		public string subject;
	}
}
