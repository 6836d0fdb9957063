/*
 * Mail reading dialog. Assigning mailData fills in the sender, message, item icon and count, then
 * rebuilds the buttons as Close plus either Receive, for an item that can still be received, or
 * Delete. Receive asks MailManager for the content and plays a clone tween of up to 20 items. The
 * dialog closes when MailManager reports an OK result through onReceiveContent, which is
 * subscribed in Start and unsubscribed in OnDestroy.
 */
using UnityEngine;
using NorneFen.UI;
using NorneFen.Constant;
using NorneFen.Mail;
using NorneFen.Network;
using ItemTemplate = NorneFen.ItemTemplate;


namespace PopStarArcade
{
	public class UIDlgReadMail : UIDlgCommon
	{
		public UILabel labelSender;
		
		public UILabel labelMessage;
		
		public UISprite spriteItem;
		
		public UILabel labelItemCount;

		public GameObject objectItem;

		public GameObject receivedItem;
		
		public UICloneTween itemTween;
		
		public bool test;
		
		private MailData mMailData;
		
		private ItemTemplate mItemTemplate;
		
		private int mItemCount = 1;
		
		public MailData mailData
		{
			get
			{
				return mMailData;
			}
			set
			{
				mMailData = value;
				RefreshMailData();
			}
		}

		public string sender
		{
			get
			{
				return labelSender ? labelSender.text : string.Empty;
			}
			set
			{
				if (labelSender)
				{
					labelSender.text = value;
				}
			}
		}
		
		public string message
		{
			get
			{
				return labelMessage ? labelMessage.text : string.Empty;
			}
			set
			{
				if (labelMessage)
				{
					labelMessage.text = value;
				}
			}
		}
		
		public ItemTemplate itemTemplate
		{
			get
			{
				return mItemTemplate;
			}
			set
			{
				// A null template hides objectItem rather than clearing the sprite.
				mItemTemplate = value;
				if (spriteItem)
				{
					if (mItemTemplate)
					{
						objectItem.SetActive(true);
						spriteItem.spriteName = mItemTemplate.shopSmallIconName;
					}
					else
					{
						objectItem.SetActive(false);
					}
				}
			}
		}
		
		public int itemCount
		{
			get
			{
				return mItemCount;
			}
			set
			{
				// The label is written even when the value is unchanged, so a freshly bound label
				// still shows the current count.
				if (labelItemCount)
				{
					labelItemCount.text = value.ToString();
				}
				if (mItemCount == value)
					return;
				
				mItemCount = value;
			}
		}
		
		protected override void Start()
		{
			base.Start();
			
			MailManager.instance.onReceiveContent.Add(OnReceivedContent);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (MailManager.instance)
			{
				MailManager.instance.onReceiveContent.Remove(OnReceivedContent);				
			}
		}
		
		protected virtual void Update()
		{
		}
		
		private void RefreshMailData()
		{
			// Buttons are cleared first so that reassigning mailData never stacks a second set.
			ClearButtons();
			
			if (mailData == null)
				return;
			
			sender = mailData.sender.name;
			
			MailContentItem item = mailData.content as MailContentItem;
			
			if (item != null)
			{
				message = item.message;
				itemTemplate = item.itemTemplate;
				itemCount = item.itemCount;
			}
			else
			{
				message = string.Empty;
				itemTemplate = null;
			}
			
			if (objectItem)
			{ 
                // SetActive(itemTemplate) relies on Unity's object-to-bool conversion, so a
                // missing template hides the item block.
                objectItem.SetActive(itemTemplate);
			}
			
			AddLabelButton("Button/Close", true, CloseDialog);
			
			// Receive is offered only for an item mail whose content is receivable and not yet
			// received; it is added with false, unlike Close and Delete.
			if (itemTemplate && mailData.status != MailStatus.ContentReceived && mailData.content.receivable)
			{
				AddLabelButton("Button/Receive", false, OnReceiveContent);
			}
			else
			{
				AddLabelButton("Button/Delete", true, OnDeleteMail);
			}
			
			if (receivedItem)
			{
				receivedItem.SetActive(mailData.status == MailStatus.ContentReceived);
			}
		}
		
		public void OnDeleteMail(UIDialogBase dlg, object arg)
		{
			MailManager.instance.DeleteMail(mailData.guid);
		}
		
		public void CloseDialog(UIDialogBase dlg, object arg)
		{
			CloseDialog();
		}
		
		public void OnReceiveContent(UIDialogBase dlg, object arg)
		{
			// Stops a second receive of the same mail and any receive of non-receivable content.
			if (mailData == null || mailData.status == MailStatus.ContentReceived || mailData.content.receivable == false)
				return;
			
			// Mail without a message closes at once, before the receive request is sent.
			if (!mailData.content.hasMessage)
			{
				CloseDialog();
			}
			
			MailManager.instance.ReceiveContent(mailData.guid);

			if (itemTween)
			{
                // Caps the tween at 20 clones; the second argument is 0 for the heart item and 1
                // for anything else.
                itemTween.Play(Mathf.Min(20, itemCount), itemTemplate == ItemManager.instance.heartItem.itemTemplate ? 0 : 1);
			}
		}
		
		private void OnReceivedContent(MailStatusRequest request, MailStatusResponse response)
		{
			// Any error code leaves the dialog open.
			if (response.errorCode == ErrorCode.OK)
			{
				CloseDialog();
			}
		}
	}
}
