/*
 * Drives one row of a friend ranking list. After the base class fills the score, stage and rank,
 * it works out when the next item or invitation may be sent, shows a countdown, and enables the
 * row's buttons only when that cooldown is over and the row is not the player. Update ticks the
 * countdown every frame and calls RefreshButton when time runs out. The invite, heart and mail
 * actions each return early during a cooldown, and a successful invite adds a heart, records the
 * send time, restarts the cooldown and opens a dialog.
 */
using UnityEngine;
using System;

using NorneFen;
using NorneFen.Mail;
using NorneFen.SNS;
using NorneFen.FX;
using NorneFen.UI;

namespace PopStarArcade
{
	public class RankItem : RankItemBase 
	{	
		public UILabel labelTime;
		public UILabel labelWorldRank;
		public GameObject waitingWorldRank;

		public UIButton[] buttons = new UIButton[0];

		/// <summary>
		/// Both cooldowns are in minutes, so 1440 is 24 hours.
		/// </summary>
		public int itemSendDelayMins = 1440; 
		public int invitationDelayMins = 1440;

		protected DateTime mSendableTime = DateTime.MinValue;
		protected int mLeftSeconds;
		public UIFlyTo flyFX;
		public Transform flySource;
		
		protected override void InitItem()
		{
			base.InitItem();
			
			HideTime();
		}
		
		public override void RefreshItem()
		{
			base.RefreshItem();
			// App friends use the "Item" send time with the item delay; all other friends use the
			// "Invitation" send time with the invitation delay.
			if (friend.appFriend)
			{
				mSendableTime = friend.GetMailSentTime("Item") + new TimeSpan(0, itemSendDelayMins, 0);
			}
			else
			{
				mSendableTime = friend.GetMailSentTime("Invitation") + new TimeSpan(0, invitationDelayMins, 0);
			}
			
			// Gives the seconds left, clamped at 0. For example, a send made 1439 minutes ago with
			// a 1440-minute delay leaves 60.
			mLeftSeconds = Mathf.Max(0, (int)(mSendableTime - Clock.UtcNow).TotalSeconds);
			
			if (labelWorldRank)
			{
				labelWorldRank.gameObject.SetActive(false); 
			}
			
			if (friend.selfUser && labelWorldRank && LoginManager.instance.isOnline)
			{
				if (waitingWorldRank)
				{
					waitingWorldRank.SetActive(true);	
				}		
			}
			
			RefreshButton();
		}
		
		protected virtual void Update()
		{
			// With no cooldown left, Update returns at once and does not touch the label.
			if (mLeftSeconds <= 0)
			{
				return;
			}
			
			DateTime now = Clock.UtcNow;
			
			if (now >= mSendableTime)
			{
				mLeftSeconds = 0;
				RefreshButton();		
			}
			else
			{
				PrintTimeLeft(mSendableTime - now);
			}
		}
		
		private void PrintTimeLeft(TimeSpan timeLeft)
		{
			int curSecond = (int)timeLeft.TotalSeconds;
			// The label is rewritten only when the whole-second count changes, and mLeftSeconds
			// then holds the new count for the next comparison.
			if (curSecond != mLeftSeconds)
			{
				labelTime.text = timeLeft.Hours.ToString("D2") + ":" + timeLeft.Minutes.ToString("D2") + ":" + timeLeft.Seconds.ToString("D2");
			}
			
			mLeftSeconds = curSecond;
		}
		
		public void HideTime()
		{
			if (labelTime.gameObject.activeSelf)
			{
				labelTime.gameObject.SetActive(false);
			}
		}
		
		public void ShowTime()
		{
			ShowTime(true);
		}
		
		/// <summary>
		/// The fade tween, if present, restarts only when disappear is true; the parameterless
		/// overload passes true.
		/// </summary>
		public void ShowTime(bool disappear)
		{
			if (!labelTime.gameObject.activeSelf)
			{
				labelTime.gameObject.SetActive(true);
			}
			
			TweenAlpha ta = labelTime.GetComponent<TweenAlpha>();
			
			if (ta && disappear)
			{
				ta.ResetToBeginning();
				ta.PlayForward();
			}
		}
		
		void RefreshButton()
		{
			objectSelf.SetActive(friend.selfUser);
			
			if (friend.selfUser)
			{
				labelTime.gameObject.SetActive(false);
				objectAppFriend.SetActive(false);
				objectNoAppFriend.SetActive(false);
				
				foreach (UIButton button in buttons)
				{
					button.isEnabled = false;
				}
			}
			else if (friend.appFriend)
			{
				objectNoAppFriend.SetActive(false);
				
				objectAppFriend.SetActive(true);
			}
			else
			{
				objectAppFriend.SetActive(false);
				
				objectNoAppFriend.SetActive(true);
			}
			
			// The buttons are enabled from the cooldown as it stands before mLeftSeconds is zeroed
			// below.
			bool coolingDown = mLeftSeconds > 0;

			foreach (UIButton button in buttons)
			{
				button.isEnabled = !coolingDown && !friend.selfUser;
			}
			
			// Zeroing makes PrintTimeLeft rewrite the label unless the remaining time truncates to
			// 0 seconds, and PrintTimeLeft then reloads mLeftSeconds with the real remaining
			// seconds.
			mLeftSeconds = 0;
			PrintTimeLeft( mSendableTime - Clock.UtcNow );			
		}
		
		public void OnInvite()
		{				
			if (mLeftSeconds > 0)
			{
				return;
			}
			
			UIManager.instance.StartWaiting("Invite");
			SNSManager.instance.SendInvitation(friendId, OnInviteResult);
		}
		
		void OnInviteResult(string receiveId, bool result, string error)
		{
			UIManager.instance.EndWaiting("Invite");
			
			if(result)
			{
				ItemManager.instance.heartItem.itemCount++;
				
				friend.SetMailSentTime("Invitation", Clock.UtcNow);
				PSADataManager.instance.gameData.SaveInvitations();

				mSendableTime = Clock.UtcNow + new TimeSpan(0, invitationDelayMins, 0);
				// Starts the cooldown at the full delay, for example 1440 × 60 = 86400 seconds,
				// before RefreshItem recomputes it from the saved send time.
				mLeftSeconds = invitationDelayMins * 60;
				
				RefreshItem();
				ShowTime();
				
				UIDlgCommon dialog = UIManager.instance.OpenDialog<UIDlgCommon>(DialogType.Common);
				dialog.title = string.Empty;
				dialog.showCloseButton = false;
				dialog.text = "Message/InvitationSuccess";
				
				dialog.AddLabelButton("Button/Close", true, null);
			}
			else
			{
				
				UIDlgCommon dialog = UIManager.instance.OpenErrorDialog();
				
				dialog.text = string.Format(LocalizationManager.instance.Get("Dialog/Error/Invite/Content"), error);
			}
		}
		
		public void OnInvitationSuccess(UIFlyTo flyTo)
		{
			// A coin is added only while LoginManager reports the player as online.
			if (LoginManager.instance.isOnline) 
			{
				ItemManager.instance.coinItem.itemCount++;
			}
		}
		
		public void OnSendHeart()
		{	
			if (mLeftSeconds > 0)
			{
				return;
			}	
			
			MailContentItem content = new MailContentItem(string.Empty, ItemManager.instance.heartItem.itemTemplate, 1);
			content.decreaseItem = false;
			MailManager.instance.SendMail(MailUserType.User, friendId, content, true);
		}
		
		public void OnSendMail()
		{
			if (mLeftSeconds > 0)
			{
				return;
			}
			
			UIDlgNewMail dialog = UIManager.instance.OpenDialog<UIDlgNewMail>(DialogType.NewMail);
			dialog.recipient = friend;
			// After a successful send, OnSendSuccess reruns RefreshItem and ShowTime so that the
			// new cooldown appears.
			dialog.onSendSuccess.Add(OnSendSuccess);
		}
		
		private void OnSendSuccess()
		{
			RefreshItem();
			ShowTime();
		}
	}
}
