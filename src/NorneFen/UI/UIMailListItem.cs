using NorneFen.Mail;

namespace NorneFen.UI
{
	/// <summary>
	/// A row of the mail list; a click reads the mail.
	/// </summary>
	public class UIMailListItem : UIGridItem
	{
		[DataObservable]
		public MailData mailData;

		protected UIMailList mList;

		protected override void InitItem()
		{
			base.InitItem();
			mList = mGrid as UIMailList;
			mailData = mList.GetMailData(itemData.index);
		}

		protected override void OnClickItem()
		{
			base.OnClickItem();
			ReadContent();
		}

		public virtual void ReadContent()
		{
		}
	}
}
