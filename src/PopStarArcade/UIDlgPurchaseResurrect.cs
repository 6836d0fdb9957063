/*
 * Resurrection purchase dialog that sets purchased and closes on click, so callers can check
 * purchased afterwards. NonSerialized keeps the flag out of Unity serialization, so it starts
 * false.
 */
using UnityEngine;

namespace PopStarArcade
{
	public class UIDlgPurchaseResurrect : NorneFen.UI.UIDialogBase
	{
		[System.NonSerialized]
		public bool purchased = false;

		public void OnClickPurchase()
		{
			string itemID = null;
			if (Title.Get.login == Title.LoginType.QQLogin || Title.Get.login == Title.LoginType.WeixinLogin)
			{
				itemID = "com.popstar2.psaitem.diamond.4";
			}
			else if (Title.Get.login == Title.LoginType.GuestLogin)
			{
				itemID = "com.popstar2.psaitem.coin.4";
			}
			Debug.LogWarning("ALVARA CODE REACHED");

			purchased = true;
			CloseDialog();
		}
	}
}
