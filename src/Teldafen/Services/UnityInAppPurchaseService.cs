using UnityEngine;
using System.Collections.Generic;

#if ENABLE_IAP
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Teldafen.Services
{
	public class UnityInAppPurchaseService : TeldafenService, IStoreListener, IInAppPurchaseService
	{
		public List<PurchaseItem>  products;
		private Dictionary<string, PurchaseItem> _idToProductMap; 
		private static IStoreController                         m_StoreController;
		private static IExtensionProvider                       m_StoreExtensionProvider;
		
		private PurchaseSuccessCallback _mPurchaseSuccessCallback = null;
		private PurchaseFailureCallback _mPurchaseFailureCallback = null;
		private FetchCallback			_mFetchCallback = null;
		private	RestorePurchaseCallback	_mRestorePurchaseCallback = null;
		private bool _initialized = false;
		
		public UnityInAppPurchaseService()
		{
		}
		
		public override bool Setup(GameObject hostGO)
		{
			LogEvent(LogType.Log, "UnityInAppPurchaseService Setup");
			
			bool result = base.Setup(hostGO);
			
			if (result)
			{
				_idToProductMap = new Dictionary<string, PurchaseItem>(products.Count);
				
				// cache Teldafen product items so we can append description and price information onto them later
				foreach (PurchaseItem item in products)
				{
					_idToProductMap.Add(item.id, item);
				}
				
				InitializePurchasing();
			}
			
			return result;
		}
		
		public void InitializePurchasing()
		{
			Debug.Log(LOGTAG + "\t" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			
			if (products == null || products.Count < 1)
			{
				LogEvent(LogType.Warning, "Trying To Initialize Purchasing w/o Products Setup - Please Add Some In The UnityInAppPurchaseService Asset's Inspector!");
				return;
			}
			
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			foreach (PurchaseItem item in products)
			{
				ProductType type;
				
				switch (item.type)
				{
				case PurchaseItem.IAPTypeEnum.CONSUMABLE:
					type = ProductType.Consumable;
					break;
				case PurchaseItem.IAPTypeEnum.NONCONSUMABLE:
					type = ProductType.NonConsumable;
					break;
				case PurchaseItem.IAPTypeEnum.SUBSCRIPTION:
					type = ProductType.Subscription;
					break;
				default:
					type = ProductType.Consumable;
					break;
				}
				builder.AddProduct(item.id, type);
			}
			
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize (this, builder);
		}
		
		private bool IsInitialized()
		{
			return _initialized;
		}
		
		public void BuyInAppPurchase(string productId, PurchaseSuccessCallback _success, PurchaseFailureCallback _failure)
		{
			_mPurchaseSuccessCallback = _success;
			_mPurchaseFailureCallback = _failure;
			BuyInAppPurchase(productId);
		}
		
		public void BuyInAppPurchase(string productId)
		{
			if (_mPurchaseSuccessCallback == null || _mPurchaseFailureCallback == null)
			{
				LogEvent(LogType.Warning, "Callbacks are null - Please use the overridden method 'BuyInAppPurchase(string productId, PurchaseSuccessCallback _success, PurchaseFailureCallback _failure)'");
				return;
			}
			
			// If Purchasing has been initialized ...
			try
			{
				if (IsInitialized())
				{
					// ... look up the Product reference with the general product identifier and the Purchasing 
					// system's products collection.
					Product product = m_StoreController.products.WithID(productId);
					// If the look up found a product for this device's store ...
					if (product != null && product.availableToPurchase)
					{
						LogEvent(LogType.Log, string.Format("Purchasing product asychronously: '{0}'", product.definition.id)); 
						
						// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
						// asynchronously.
						m_StoreController.InitiatePurchase(product);
					}
					else
					{
						LogEvent(LogType.Log, "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					}
				}
				// Otherwise ...
				else
				{
					LogEvent(LogType.Warning, "BuyProductID FAIL. Not initialized.");
				}
			}
			// Complete the unexpected exception handling ...
			catch (System.Exception e)
			{
				LogEvent(LogType.Error, "BuyProductID: FAIL. Exception during purchase.");
				LogEvent(e);
			}
		}

		public void RestorePurchases(RestorePurchaseCallback _callback)
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				LogEvent(LogType.Warning, "RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
				LogEvent(LogType.Log, "RestorePurchases started ...");
				
				// Fetch the Apple store-specific subsystem.
				IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) =>
				{
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					LogEvent(LogType.Log, "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					
					_mRestorePurchaseCallback = _callback;
					OnRestorePurchaseSuccess(result);
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				LogEvent(LogType.Log, "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
		
		public void FetchProducts(FetchCallback _callback)
		{
			_mFetchCallback = _callback;
			
			// If already initialized fire the callback immediately
			if (IsInitialized())
			{
				OnFetchSuccess(products);
			}
		}
		
		private void OnPurchaseSuccess(Product _product)
		{
			PurchaseItem item = _idToProductMap[_product.definition.id];
			
			LogEvent(LogType.Log, string.Format("Firing Purchase Success Callback for '{0}'", _product.definition.id));
			
			if (_mPurchaseSuccessCallback != null)
			{
				_mPurchaseSuccessCallback(item, _product);
			}
			else
			{
				LogEvent(LogType.Warning, "_mPurchaseSuccessCallback is null");
			}
		}
		
		private void OnPurchaseFailure(Product _product, PurchaseFailureReason _reason)
		{
			PurchaseItem item = _idToProductMap[_product.definition.id];
			
			LogEvent(LogType.Log, string.Format("Firing Purchase Failure Callback for '{0}'", _product.definition.id));
			
			if (_mPurchaseFailureCallback != null)
			{
				_mPurchaseFailureCallback(item, _product, _reason);
			}
			else
			{
				LogEvent(LogType.Warning, "_mPurchaseFailureCallback is null");
			}
		}
		
		private void OnFetchSuccess(List<PurchaseItem> _products)
		{
			if (_mFetchCallback != null)
			{
				_mFetchCallback(true, _products);
			}
			else
			{
				LogEvent(LogType.Warning, "_mFetchCallback is null");
			}
		}
		
		private void OnRestorePurchaseSuccess(bool result)
		{
			if (_mRestorePurchaseCallback != null)
			{
				_mRestorePurchaseCallback(result);
			}
			else
			{
				LogEvent(LogType.Warning, "_mRestorePurchaseCallback is null");
			}
		}
		
		#region IStoreListener
		
		/// <summary>
		/// Called when Unity IAP is ready to make purchases.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			LogEvent(LogType.Log, "OnInitialized: PASS");

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
			
			_initialized = true;
			
			// Fetch product information
			foreach (Product p in m_StoreController.products.all)
			{
				LogEvent(LogType.Log, string.Format("Fetched Product:\tId: {0}\tTitle:  {1}\tDescription:  {2}\tPrice:  {3}", p.definition.id, p.metadata.localizedTitle, p.metadata.localizedDescription, p.metadata.localizedPriceString));
				
				PurchaseItem item = _idToProductMap[p.definition.id];
				item.name = p.metadata.localizedTitle;
				item.description = p.metadata.localizedDescription;
				item.price_string = p.metadata.localizedPriceString;
				item.price_decimal = (double)p.metadata.localizedPrice;
				item.price_code = p.metadata.isoCurrencyCode;
				item.type = (PurchaseItem.IAPTypeEnum)p.definition.type;
				item.id = p.definition.id;
			}
			
			OnFetchSuccess(products);
		}


		/// <summary>
		/// Called when Unity IAP encounters an unrecoverable initialization error.
		///
		/// Note that this will not be called if Internet is unavailable; Unity IAP
		/// will attempt initialization until it becomes available.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			LogEvent(LogType.Warning, "OnInitializeFailed InitializationFailureReason:" + error);
		}

		/// <summary>
		/// Called when a purchase completes.
		///
		/// May be called at any time after OnInitialized().
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			LogEvent(LogType.Log, "ProcessPurchase: SUCCESS");
			
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

			try 
			{
				// On Google Play, result will have a single product enabled.
				// On Apple stores, receipts contain multiple products
				var productReceipts = validator.Validate(args.purchasedProduct.receipt);
				LogEvent(LogType.Log, "Receipt is valid. Contents:");
				foreach (IPurchaseReceipt productReceipt in productReceipts) 
				{
					Debug.Log(productReceipt.productID);
					Debug.Log(productReceipt.purchaseDate);
					Debug.Log(productReceipt.transactionID);
					
					GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
					if (null != google) 
					{
						Debug.Log(google.purchaseState);
						Debug.Log(google.purchaseToken);
					}
					
					AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
					if (null != apple) 
					{
						Debug.Log(apple.originalTransactionIdentifier);
						Debug.Log(apple.cancellationDate);
						Debug.Log(apple.quantity);
					}
				}
				
				OnPurchaseSuccess (args.purchasedProduct);
				
				// SECURELY: Pass the needed product information along to the in-app receipt analytics validation service
				foreach (IPurchaseReceipt productReceipt in productReceipts) 
				{
					TeldafenServiceStack.instance.sharedAnalytics.LogInAppPurchase(productReceipt.transactionID, productReceipt.productID, args.purchasedProduct.metadata.localizedTitle, (float)args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode, 1);
				}
			} 
			catch (IAPSecurityException ) 
			{
				LogEvent(LogType.Warning, "Invalid receipt, not unlocking content");
			}

			return default(PurchaseProcessingResult);
		}

		/// <summary>
		/// Called when a purchase fails.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			LogEvent(LogType.Error, string.Format("OnPurchaseFailed: FAIL. PRODUCT: '{0}', REASON: {1}", product.definition.storeSpecificId, failureReason));
			OnPurchaseFailure(product, failureReason);
		}
		#endregion
	}
}
#endif
