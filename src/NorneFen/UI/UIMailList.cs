using System.Collections.Generic;
using NorneFen.Mail;

namespace NorneFen.UI
{
	/// <summary>
	/// One row per mail of MailManager, newest first, without customer-service mail
	/// (excludeSystem) or without players' mail (excludeFriends). Loads the mails on start.
	/// </summary>
	public class UIMailList : UIGrid
	{
		public bool excludeSystem;
		public bool excludeFriends;

		private List<MailData> mMails = new List<MailData>();

		protected override void Start()
		{
			base.Start();
			ManagerBase<MailManager>.instance.onMailList.Add(RefreshMailList);
			ManagerBase<MailManager>.instance.RequestMailList();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (ManagerBase<MailManager>.instance)
				ManagerBase<MailManager>.instance.onMailList.Remove(RefreshMailList);
		}

		public void RefreshMailList()
		{
			mMails = ManagerBase<MailManager>.instance.mailList.FindAll(mail => mail.sender.systemUser ? !excludeSystem : !excludeFriends);
			mMails.Sort((a, b) => b.sentTime.CompareTo(a.sentTime));
			columns = 1;
			rows = mMails.Count;
			InitList();
		}

		public MailData GetMailData(int itemIndex)
		{
			return itemIndex < mMails.Count ? mMails[itemIndex] : null;
		}
	}
}
