/*
 * Shows NoticeManager notices in a one-column grid, fetched in pages of requestCount. Start
 * subscribes to the list callback, clears the data and requests from sequence 0. The first
 * successful reply sets the row count to the first notice's sequence and builds the grid. Rows
 * without data page in more, and each reply refreshes the loaded rows.
 */
using UnityEngine;
using System;
using NorneFen.Notice;
using NorneFen.Network;
using System.Collections.Generic;

namespace NorneFen.UI
{
	public class UINoticeList : UIGrid
	{
		public int requestCount = 20;
		public HashSet<string> readNotices = new HashSet<string>();

		public string errorTitle;
		public string errorContent;

		public int noticeCount
		{
			get { return this.mNoticeCount; }
		}

		public bool isRequesting
		{
			// Counts requests still awaiting a reply. The drag camera is paused on each request
			// and unpaused on each reply.
			get { return this.mRequestCount != 0; }
		}

		public int lastNoticeSeq
		{
			get { return this.mLastNoticeSeq; }
		}

		private int mNoticeCount;
		private int mRequestCount;
		private int mLastNoticeSeq;
		private int mRequestingSeq;

		public DateTime newBaseTime;

		override protected void Start ()
		{
			base.Start ();

			// Manager
			ManagerBase<NoticeManager>.instance.onNoticeList.Add(this.OnNoticeList);
		
			ManagerBase<NoticeManager>.instance.ClearNoticeData();

			// Request
			this.RequestNoticeList (0);
		}

		override protected void OnDestroy ()
		{
			base.OnDestroy ();

			if(ManagerBase<NoticeManager>.instance) ManagerBase<NoticeManager>.instance.onNoticeList.Remove(this.OnNoticeList);
		}

		public void RequestNextNoticeList()
		{
			// Zero means the first reply has not arrived, so further paging waits for it.
			if (this.mRequestingSeq == 0)
				return;

			// With 20 per page and loaded notices ending at 31, an idle list asks for 30. If that
			// request is still pending, it asks for 30 - 20 - 1 = 9.
			if (this.isRequesting)
				this.RequestNoticeList (this.mRequestingSeq - this.requestCount - 1);
			else
				this.RequestNoticeList (this.mLastNoticeSeq - 1);
		}

		public void RequestNoticeList (int noticeSeq)
		{
			ManagerBase<UIManager>.instance.StartWaiting ("NoticeList_" + noticeSeq.ToString ());

			++this.mRequestCount;
			
			this.mRequestingSeq = noticeSeq;

			if(this.draggableCamera != null)
				this.draggableCamera.isPaused = true;

			ManagerBase<NoticeManager>.instance.RequestNoticeList (noticeSeq, this.requestCount, true);
		}

		public NoticeData GetNoticeData(int itemIndex)
		{
			if (itemIndex >= ManagerBase<NoticeManager>.instance.noticeList.Count)
				return null;
	
			return ManagerBase<NoticeManager>.instance.noticeList [itemIndex];
		}

		public bool IsRequestingList (int itemIndex)
		{
			// Before the first reply every row counts as pending, so no row triggers a request.
			if (this.mRequestingSeq == 0 || this.mLastNoticeSeq == 0)
				return true;
			
			// Row index i stands for sequence noticeCount - i. With the last loaded sequence at 31
			// and 30 being requested, sequences 11 to 30 count as pending.
			int noticeSeq = this.noticeCount - itemIndex;
			
			return noticeSeq < this.lastNoticeSeq && noticeSeq > this.mRequestingSeq - this.requestCount ;
		}

		private void OnNoticeList (NoticeListRequest request, NoticeListResponse response)
		{
			// This tag matches the one built in RequestNoticeList from the same sequence.
			ManagerBase<UIManager>.instance.EndWaiting ("NoticeList_" + request.NoticeSeq.ToString ());
			
			--this.mRequestCount;

			if(this.draggableCamera != null)
				this.draggableCamera.isPaused = false;

			if (response.errorCode == NorneFen.Network.Common.Const.eErrorCode.EC_SUCCESS) {
				if (ManagerBase<NoticeManager>.instance.noticeList.Count > 0) {

					// Last
					this.mLastNoticeSeq = ManagerBase<NoticeManager>.instance.noticeList[ManagerBase<NoticeManager>.instance.noticeList.Count - 1].noticeSeq;

					if (this.mRequestingSeq == 0) {
						this.mNoticeCount = ManagerBase<NoticeManager>.instance.noticeList[0].noticeSeq;
						this.mRequestingSeq = this.mNoticeCount + 1;
						this.columns = 1;
						this.rows = this.mNoticeCount;
						this.InitList();
					}

					// Refresh
					for(int i = 0 ; i < ManagerBase<NoticeManager>.instance.noticeList.Count ; ++i) {
						UINoticeListItem uiItem = this.GetItem(i, 0) as UINoticeListItem;

						if(uiItem == null)
							continue;

						uiItem.RefreshItem();
					}
				}
			} else {
				if(!string.IsNullOrEmpty(errorContent)) 
				{
					UIDlgCommon dialog = ManagerBase<UIManager>.instance.OpenErrorDialog();
					dialog.title = this.errorTitle;
					// The localized errorContent is used as a format string, with the server error
					// text as {0}.
					dialog.text = string.Format(LocalizationManager.instance.Get(this.errorContent), response.errorString);
				}
			}
		}
	}
}
