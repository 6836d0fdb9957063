namespace Teldafen.Services
{
	/// <summary>
	/// A store: BuyInAppPurchase(id) alone needs the callbacks a 3-argument call stored.
	/// </summary>
	public interface IInAppPurchaseService
	{
		void BuyInAppPurchase(string productId, PurchaseSuccessCallback success, PurchaseFailureCallback failure);
		void BuyInAppPurchase(string productId);
		void RestorePurchases(RestorePurchaseCallback callback);
		void FetchProducts(FetchCallback callback);
	}
}
