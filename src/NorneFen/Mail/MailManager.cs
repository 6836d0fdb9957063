using System.Collections.Generic;
using NorneFen.Network;
using NorneFen.SNS;

namespace NorneFen.Mail
{
	/// <summary>
	/// The player's mails on the server: loads the list, sends mails and claims or deletes them.
	/// </summary>
	public class MailManager : ManagerBase<MailManager>
	{
		public const string WAIT_SENDMAIL = "SendMail";

		public int expirationDay = 7;
		public EventDelegates2<SendMailRequest, SendMailResponse> onSendMail = new EventDelegates2<SendMailRequest, SendMailResponse>();
		public EventDelegates2<MailStatusRequest, MailStatusResponse> onReceiveContent = new EventDelegates2<MailStatusRequest, MailStatusResponse>();
		public EventDelegates0 onMailList = new EventDelegates0();
		public List<MailData> mailList = new List<MailData>();

		/// <summary>
		/// The mails whose content is not received yet: the count the lobby's mail badge starts from.
		/// </summary>
		[DataObservable] public int mailCount { get { return mailList.FindAll(m => m.status != MailStatus.ContentReceived).Count; } }

		/// <summary>
		/// The list loads with the player's data at each login, so that the lobby knows its count when it opens.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			new PHSendMail();
			new PHMailStatus();
			new PHMailList();
			onMailList.Add(() => UpdateData("mailCount"));
			ManagerLogic<LoginManager, LoginStatus>.instance.onChangeStatus.Add((from, to) => { if (to == LoginStatus.DownloadingServer) RequestMailList(); });
		}

		public void RequestMailList()
		{
			PHMailList.instance.RequestMailList(expirationDay, OnMailList);
		}

		private void OnMailList(MailListRequest request, MailListResponse response)
		{
			if (response.errorCode == Network.ErrorCode.OK && response.Mails != null)
			{
				mailList.Clear();
				foreach (MailListData data in response.Mails)
					mailList.Add(NewMailData(data));
			}
			onMailList.Invoke();
		}

		private MailData NewMailData(MailListData data)
		{
			SNSManager sns = ManagerLogic<SNSManager, Status>.instance;
			var mail = new MailData();
			mail.guid = data.Guid;
			mail.sentTime = data.SentTime;
			mail.status = (MailStatus)data.Status;
			mail.sender = data.SenderType == (int)MailUserType.CustomerService ? sns.systemUser : (sns.GetFriend(data.SenderId) ?? new SNSUser { id = data.SenderId, name = data.SenderId });
			mail.receiver = sns.selfUser;
			if (data.ContentType == MailContentItem.CONTENT_TYPE)
				mail.content = new MailContentItem { contentValue = data.ContentValue };
			return mail;
		}

		/// <summary>
		/// Once the server took the mail, the content leaves the sender (SendContent) and the send
		/// time of that content type is noted on the friend; with waiting the UI waits meanwhile.
		/// </summary>
		public void SendMail(MailUserType receiverType, string receiverId, MailContentBase content, bool waiting)
		{
			if (waiting)
				ManagerBase<UI.UIManager>.instance.StartWaiting(WAIT_SENDMAIL);
			PHSendMail.instance.RequestSendMail((int)receiverType, receiverId, content.contentType, content.contentValue, (request, response) =>
			{
				if (waiting)
					ManagerBase<UI.UIManager>.instance.EndWaiting(WAIT_SENDMAIL);
				if (response.errorCode == Network.ErrorCode.OK)
				{
					content.SendContent();
					SNSUser receiver = ManagerLogic<SNSManager, Status>.instance.GetFriend(receiverId);
					if (receiver != null)
						receiver.SetMailSentTime(content.contentType, Clock.UtcNow);
				}
				onSendMail.Invoke(request, response);
			});
		}

		/// <summary>
		/// The content goes to the player once the server has marked the mail received.
		/// </summary>
		public void ReceiveContent(string guid)
		{
			PHMailStatus.instance.RequestMailStatus(guid, (int)MailStatus.ContentReceived, (request, response) =>
			{
				MailData mail = mailList.Find(m => m.guid == guid);
				if (response.errorCode == Network.ErrorCode.OK && mail != null && mail.content.ReceiveContent())
				{
					mail.status = MailStatus.ContentReceived;
					mail.UpdateData("status");
					UpdateData("mailCount");
				}
				onReceiveContent.Invoke(request, response);
			});
		}

		public void DeleteMail(string guid)
		{
			PHMailStatus.instance.RequestMailStatus(guid, (int)MailStatus.Deleted, (request, response) =>
			{
				if (response.errorCode != Network.ErrorCode.OK)
					return;
				mailList.RemoveAll(m => m.guid == guid);
				onMailList.Invoke();
			});
		}
	}
}
