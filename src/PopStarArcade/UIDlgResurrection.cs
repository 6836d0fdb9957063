/*
 * Retry dialog with two ways back into the stage: spending an owned retry, or watching an ad from
 * a daily allowance of five kept in ObscuredPrefs. Both paths close all dialogs and call
 * StageLogic.OnUseRetryItem. On success they count a resurrection in the game log and save it, and
 * they store the current stage under PastStageNumber. With no retries owned, the retry path opens
 * the coin shop instead.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;
using NorneFen;
using NorneFen.Storage;
using NorneFen.Util;
using NorneFen.UI;
using NorneFen.Constant;
using NorneFen.Coroutine;
using NorneFen.Network;
using NorneFen.Zip;
using Teldafen;
using Teldafen.FWBase;
using Teldafen.Services;

namespace PopStarArcade
{
	public class UIDlgResurrection : UIDlgCommon
	{
		public UILabel RetryLabel;
		
		public UILabel VideoLabel;
		
		public GameObject RetryBtn;
		
		public GameObject VideoBtn;
		
		/// <summary>
		/// Day of month of the last allowance reset, as read back from ObscuredPrefs.
		/// </summary>
		private int DayOfMonth;
		
		private int VideosLeft = 5;

		public void OnEnable()
		{
			string coin = ItemManager.instance.resurrectItem.itemTemplate.coins.ToString();
			string content = LocalizationManager.instance.Get("UI/Resurrection/Question");
		}

		protected override void Start()
		{
			base.Start();

			UpdateLabels();
		}
		
		public void UpdateLabels()
		{


			// Only the day of month is compared, so the 5th of one month and the 5th of a later
			// month, with no play in between, count as the same day and do not reset the
			// allowance.
			int Today = System.DateTime.Today.Day;
			
			DayOfMonth = ObscuredPrefs.GetInt("DayOfMonth",0);
			
			if(Today != DayOfMonth)
			{
				// A new day refills the allowance to five and stores both keys.
				VideosLeft = 5;
				ObscuredPrefs.SetInt("VideosLeft", VideosLeft);
				ObscuredPrefs.SetInt("DayOfMonth", Today);
			}
			else
			{
				VideosLeft = ObscuredPrefs.GetInt("VideosLeft", 5);
			}
			
			VideoLabel.text = VideosLeft + " Free Remaining";
			
			RetryLabel.text = InventoryManager.instance.GetPlayerRetries() + " Owned";
		}
		
		
		public virtual void OnClickClose()
		{
			UIManager.instance.CloseAllDialogs();
		}
		
		private void OnClickExitOK(UIDialogBase dlg, object arg)
		{
			UIManager.instance.CloseAllDialogs();
		}

		/// <summary>
		/// Closes the dialog that made the callback, then runs the retry path.
		/// </summary>
		private void OnClickExitCancel(UIDialogBase dlg, object arg)
		{
			dlg.CloseDialog();
			OnClickRetry();
		}

		public virtual void OnClickRetry()
		{
			DoRetry();
		}
		
		public void OnClickVideo()
		{
			// The button does nothing once the allowance reaches zero.
			if(VideosLeft > 0)
			{
				AdvertisingManager.instance.PlayAdForCallback(OnVideoWatched);
			}
		}
		
		public void SetCurrentStageNum()
		{
			PlayerPrefs.SetInt("PastStageNumber", StageLogic.instance.stage);
		}
		
		/// <summary>
		/// Instantiates the prefab under UIManager's UIRoot, or under any UIRoot found when there
		/// is no UIManager. It copies the prefab's local transform because SetParent keeps the
		/// world position by default.
		/// </summary>
		private GameObject OpenVideoDlg(GameObject prefab)
		{
			UIRoot root = null;
			if (UIManager.instance)
			{
				root = UIManager.instance.uiRoot;
			}
			else
			{
				root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
			}
			GameObject goDlg = UnityEngine.Object.Instantiate(prefab);
			goDlg.transform.SetParent(root.transform);
			goDlg.transform.localPosition = prefab.transform.localPosition;
			goDlg.transform.localRotation = prefab.transform.localRotation;
			goDlg.transform.localScale = prefab.transform.localScale;
			return goDlg;
		}
		
		private void OnVideoWatched(AdResultEnum result)
		{
			// Only a fully viewed ad grants the retry; any other result does nothing.
			if(result == AdResultEnum.Viewed)
			{
				Debug.Log("OnVideoWatched");
				SetCurrentStageNum();
				PSALogic.instance.weatherCell = 0;
				
				UIManager.instance.CloseAllDialogs();
				
				// The allowance is spent even if OnUseRetryItem then returns false.
				VideosLeft--;
				ObscuredPrefs.SetInt("VideosLeft", VideosLeft);
				
				Dictionary<string, object> context = new Dictionary<string, object> ();
				context.Add("Level", StageLogic.instance.stage);
				context .Add ("VideosRemaining", VideosLeft);

				TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Gameplay", "RetryAd", context);				
				
				if (StageLogic.instance.OnUseRetryItem(null))
				{
					if (PSADataManager.instance.gameData.gameLog != null)
					{
						PSADataManager.instance.gameData.gameLog.resurrected ++;
						PSADataManager.instance.gameData.gameLog.SaveLog();
					}
				}
			}
		}
		
		private void DoRetry()
		{
			// Set before the inventory check, so it is also true when the shop opens instead.
			StageLogic.instance.isGameResult = true;
			
			if (InventoryManager.instance.GetPlayerRetries() > 0)
			{
				UIManager.instance.CloseAllDialogs();
				
				if (StageLogic.instance.OnUseRetryItem(null))
				{
					TeldafenServiceStack.instance.sharedAnalytics.LogEvent("Gameplay", "Retry");
					// A retry is deducted only after OnUseRetryItem succeeds.
					InventoryManager.instance.SetPlayerRetries(-1);
					
					if (PSADataManager.instance.gameData.gameLog != null)
					{
						PSADataManager.instance.gameData.gameLog.resurrected ++;
						PSADataManager.instance.gameData.gameLog.SaveLog();
					}
				}
			}
			else
			{
				UIDlgPurchaseCoin comp = UIManager.instance.OpenDialog<UIDlgPurchaseCoin>(DialogType.PurchaseCoin);
				comp.onCloseDialog.Add (OnClosePurchase);
			}
			
			// Runs on both branches, including when the coin shop opens.
			SetCurrentStageNum();
		}
		
		private void OnClosePurchase(UIDialogBase dlg)
		{
		}
	}
}
