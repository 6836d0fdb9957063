/*
 * Coin shop dialog whose five bundle buttons each ask PowerupManager to buy one bundle; the dialog
 * closes only when that call returns true, so a failed purchase leaves it open.
 */
using UnityEngine;
using NorneFen;
using NorneFen.UI;
using NorneFen.Util;
using NorneFen.Network;

namespace PopStarArcade
{
	public class UIDlgPurchaseCoin : UIDialogBase
	{
		public void OnClickPurchase_HammerBundle()
		{
			if (PowerupManager.instance.BuyHammerBundle())
				CloseDialog();
		}

		public void OnClickPurchase_BrushBundle()
		{
			if (PowerupManager.instance.BuyBrushBundle())
				CloseDialog();
		}

		public void OnClickPurchase_ShuffleBundle()
		{
			if (PowerupManager.instance.BuyShuffleBundle())
				CloseDialog();
		}

		public void OnClickPurchase_RetryBundle()
		{
			if (PowerupManager.instance.BuyRetryBundle())
				CloseDialog();
		}

		public void OnClickPurchase_ValueBundle()
		{
			if (PowerupManager.instance.BuyValueBundle())
				CloseDialog();
		}
	}
}
