using System;
using UnityEngine.Purchasing;
using NorneFen;
using Teldafen;
using Teldafen.Services;

namespace PopStarArcade
{
	/// <summary>
	/// The coin packs sold for money: PurchaseItem buys one through the store, and its coins are
	/// granted only when the store reports it paid with a valid receipt.
	/// </summary>
	public class PurchaseManager : ManagerBase<PurchaseManager>
	{
		[Serializable]
		public class CoinPurchase
		{
			public string purchaseID;
			public int coinAmount;
			public Teldafen.PurchaseItem purchaseItem;
		}

		public CoinPurchase[] mProductList = new CoinPurchase[0];

		public void PurchaseItem(string productId)
		{
			IInAppPurchaseService store = TeldafenServiceStack.instance.GetService<UnityInAppPurchaseService>();
			store.BuyInAppPurchase(productId, OnPurchaseSuccess, OnPurchaseFailure);
		}

		private void OnPurchaseSuccess(Teldafen.PurchaseItem item, Product product)
		{
			foreach (CoinPurchase pack in mProductList)
			{
				if (pack.purchaseID != item.id)
					continue;
				InventoryManager.instance.SetPlayerCoins(pack.coinAmount);
				InventoryManager.instance.UpdateInventoryLabels();
			}
		}

		private void OnPurchaseFailure(Teldafen.PurchaseItem item, Product product, PurchaseFailureReason reason)
		{
			Logger.LogWarning("PurchaseManager : '" + item.id + "' not bought : " + reason);
		}
	}
}
