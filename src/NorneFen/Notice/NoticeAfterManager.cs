using System;

namespace NorneFen.Notice
{
	/// <summary>
	/// Notices after newBaseTime count as new.
	/// </summary>
	public class NoticeAfterManager : ManagerBase<NoticeAfterManager>
	{
		public DateTime newBaseTime;
	}
}
