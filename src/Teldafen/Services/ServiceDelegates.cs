/*
 * Callback signatures for the services: ad results, logins, user lookups, purchase outcomes
 * carrying the store's Product and failure reason, product fetches and restores.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Teldafen.Services
{
	public delegate void PlayAdCallback(AdResultEnum result);
	public delegate void LoginCallback(ISocialService service, ISocialUser user, bool success);
	public delegate void UsersCallback(ISocialUser[] users);
	/// <summary>
	/// PurchaseManager's OnPurchaseSuccess and OnPurchaseFailure match these two signatures.
	/// </summary>
	public delegate void PurchaseSuccessCallback(PurchaseItem item, Product product);
	public delegate void PurchaseFailureCallback(PurchaseItem item, Product product, PurchaseFailureReason reason);
	public delegate void FetchCallback(bool success, List<PurchaseItem> products);
	public delegate void RestorePurchaseCallback(bool result);
}
