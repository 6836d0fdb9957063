// Stand-in for Unity IAP, UnityEngine.Purchasing and .Security (not Unity's code). The store answers unpaid: every
// purchase fails, unless a test's own call (UnityPurchasing.PayNextPurchase) makes it pay the next one. Its receipt
// validator accepts only receipts this store issued. Metadata is that of Unity's editor fake store.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule { }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		/// <summary>
		/// Both module arguments are ignored, whereas Unity's builder takes its store
		/// implementation from the module.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		/// <summary>
		/// Always true, while Unity's is false for a product the store did not return or cannot
		/// sell.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal Product[] m_All;
		public Product[] all { get { return m_All; } }
		public Product WithID(string id) { return m_All.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		internal static readonly Dictionary<string, IPurchaseReceipt> issued = new Dictionary<string, IPurchaseReceipt>();
		static int toPay;

		// Stand-in only (not Unity API): the store pays the next purchase. Only tests call it.
		public static void PayNextPurchase() { toPay++; }

		internal static void ResetStandIn() { toPay = 0; issued.Clear(); }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener, products = new ProductCollection() };
			store.products.m_All = builder.products.Select(d => new Product { definition = d, metadata = new ProductMetadata {
				localizedTitle = "Fake title for " + d.id, localizedDescription = "Fake description", localizedPriceString = "$0.01", isoCurrencyCode = "USD", localizedPrice = 0.01m } }).ToArray();
			EngineHost.later.Add(() => listener.OnInitialized(store, store));
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }
			public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }
			public void RestoreTransactions(Action<bool> callback) { EngineHost.later.Add(() => callback(true)); }

			public void InitiatePurchase(Product product)
			{
				// A second purchase started before the first one's answer is accepted here,
				// whereas Unity reports ExistingPurchasePending.
				bool paid = toPay > 0;
				if (paid) toPay--;
				EngineHost.later.Add(() =>
				{
					if (!paid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
					string id = Guid.NewGuid().ToString("N");
					product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + id + "\",\"Payload\":\"" + product.definition.id + "\"}";
					issued[product.receipt] = new GooglePlayReceipt(product.definition.id, id, id, DateTime.UtcNow, GooglePurchaseState.Purchased);
					// The returned result is ignored, so a Pending purchase is never delivered
					// again, whereas Unity redelivers it on later initializations until it is
					// confirmed.
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				});
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public GooglePlayReceipt(string productID, string transactionID, string purchaseToken, DateTime purchaseTime, GooglePurchaseState purchaseState)
		{
			this.productID = productID; this.transactionID = transactionID; this.purchaseToken = purchaseToken; purchaseDate = purchaseTime; this.purchaseState = purchaseState;
		}
		public string productID { get; private set; }
		public string transactionID { get; private set; }
		public string purchaseToken { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public string transactionID { get; private set; }
		public string originalTransactionIdentifier { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public DateTime cancellationDate { get; private set; }
		public int quantity { get; private set; }
	}

	public class IAPSecurityException : Exception { }

	public class CrossPlatformValidator
	{
		/// <summary>
		/// All three arguments are ignored, whereas Unity's validator checks each receipt's
		/// signature with these keys and its bundle id against appBundleId.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			IPurchaseReceipt receipt;
			if (unityIAPReceipt == null || !UnityPurchasing.issued.TryGetValue(unityIAPReceipt, out receipt)) throw new IAPSecurityException();
			return new[] { receipt };
		}
	}

	public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
	public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
