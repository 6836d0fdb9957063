/*
 * Grid row that shows the notice at its index in the owning UINoticeList. When no data is loaded,
 * the row shows a loading state and asks the list for the next page unless its sequence is already
 * pending. The list calls RefreshItem after each reply to redraw date, subject and the new marker.
 * ReadContent records the notice id in the list's readNotices.
 */
using UnityEngine;
using NorneFen.Notice;
using NorneFen.Network;

namespace NorneFen.UI
{
	public class UINoticeListItem : UIGridItem
	{
		[DataObservable]
		public NoticeData noticeData;

		protected UINoticeList mList;

		public UILabel labelTime;
		public UILabel labelSubject;
		public GameObject objectNew;

		public string timeFormat = "MM/dd";

		override protected void InitItem ()
		{
			base.InitItem ();

			// List
			this.mList = this.mGrid as UINoticeList;

			// Notice
			this.noticeData = this.mList.GetNoticeData (this.itemData.index);

			if (this.noticeData != null) {
				this.RefreshItem ();
			} else {
				if (!this.mList.IsRequestingList(this.itemData.index))
					this.mList.RequestNextNoticeList ();

				this.SetLoading ();
			}
		}

		override protected void ReleaseItem ()
		{
			base.ReleaseItem ();

			this.noticeData = null;
		}

		override protected void UpdateItem ()
		{
			base.UpdateItem ();
		}

		public void SetLoading()
		{
			if(this.labelTime != null) {
				this.labelTime.text = string.Empty;
			}

			if(this.labelSubject != null) {
				this.labelSubject.text = "Loading...";
			}

			if(this.objectNew != null) {
				this.objectNew.SetActive(false);
			}
		}

		public void RefreshItem ()
		{
			this.noticeData = this.mList.GetNoticeData (this.itemData.index);

			if (this.noticeData == null)
				return;

			if(this.labelTime != null) {
				// The time is converted to local time before it is formatted with timeFormat.
				this.labelTime.text = this.noticeData.noticedTime.ToLocalTime().ToString(this.timeFormat);
			}

			if(this.labelSubject != null) {
				this.labelSubject.text = this.noticeData.subject;
			}

			if(this.objectNew != null) {
				// The marker shows only for notices timed after newBaseTime. At its default value,
				// that covers every notice later than DateTime.MinValue.
				this.objectNew.SetActive(this.mList.newBaseTime < this.noticeData.noticedTime);
			}
		}

		public virtual void ReadContent ()
		{
			// Read
			this.mList.readNotices.Add (this.noticeData.noticeId);
			
			// List update
			if(this.objectNew != null) {
				this.objectNew.SetActive(false);
			}
		}
	}
}
