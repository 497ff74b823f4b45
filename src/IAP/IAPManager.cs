/*
 * Wraps Android billing and iOS StoreKit purchases behind a lazily created singleton that reports
 * results through three public action fields. Android initialization runs as a chain: InitIAP
 * registers SKUs and the public key and connects. OnBillingConnected then requests product
 * details, and OnRetrieveAndroidProductsFinised marks the manager initialized, fires the
 * initialized event and reports each owned SKU. Purchases branch on the runtime platform. On
 * Android, consumable SKUs are remembered in pendingConsumables so the purchase callback can
 * consume them and say whether the item was consumable.
 */
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using SA.Common.Models;
using SA.IOSNative.StoreKit;
using UnityEngine;

namespace IAP
{
	public class IAPManager
	{
		#region EVENTS
		public Action OnIAPInitializedEvent;
		/// <summary>
		/// The arguments are product ID, success flag, error message (empty on success) and whether
		/// the product was treated as consumable.
		/// </summary>
		public Action<string, bool, string, bool> OnProductPurchasedEvent;
		public Action<string> OnAndroidInventoryLoadedEvent;
		#endregion
		#region SINGLETON
		private bool m_isInit;
		/// <summary>
		/// Private, so the only instance is the one SharedInstance creates on first access.
		/// </summary>
		private IAPManager ()
		{
			m_isInit = false;
		}

		private static IAPManager _instance;
		public static IAPManager SharedInstance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new IAPManager ();
				}
				return _instance;
			}
		}
		#endregion
		#region PUBLIC_METHODS
		/// <summary>
		/// Logs and returns early when the SKU list or the secret is null or empty, so no store
		/// connection or callback is set up.
		/// </summary>
		public void InitIAP(List<string> iOSProductIDs, List<string> androidSKUs, string androidIAPSecret)
		{
			if (m_isInit) {
				Debug.Log ("IAP already initialized...");
			}
			if (androidSKUs == null || androidSKUs.Count == 0 || androidIAPSecret == null || androidIAPSecret.Equals (String.Empty)) {
				Debug.Log ("Android Product Identifiers or Secret key couldn't be found.");
				return;
			}
			
			pendingConsumables = new List<string> ();
			#region android
			AndroidNativeSettings.Instance.base64EncodedPublicKey = androidIAPSecret;
			for (int i = 0; i < androidSKUs.Count; i++) {
				AndroidInAppPurchaseManager.Client.AddProduct (androidSKUs [i]);
			}
			AndroidInAppPurchaseManager.ActionProductPurchased += OnAndroidProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
			// OnBillingConnected removes itself on its first call, then requests product details
			// only if setup succeeded.
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected ;

			AndroidInAppPurchaseManager.Client.Connect();

			#endregion
		}

		public bool IsInAppInitialized()
		{
			return m_isInit;
		}

		public void PurchaseConsumableItem(string productID)
		{
			if (Application.platform == RuntimePlatform.Android) {
				// Recording the SKU before Purchase lets OnAndroidProductPurchased recognize it as
				// consumable when the result arrives.
				pendingConsumables.Add (productID);

				AndroidInAppPurchaseManager.Client.Purchase (productID);
			} else if( Application.platform == RuntimePlatform.IPhonePlayer) {
				Singleton<PaymentManager>.Instance.BuyProduct (productID);
				// The preloader stays up until OnAppleTransactionComplete hides it.
				IOSNativeUtility.ShowPreloader ();
			} else if (Application.isEditor) {
				if (OnProductPurchasedEvent != null) {
					OnProductPurchasedEvent.Invoke (productID, true, string.Empty, true);
				}
			}
		}

		public void PurchaseNonConsumableItem(string productID)
		{
			if (Application.platform == RuntimePlatform.Android) {

				AndroidInAppPurchaseManager.Client.Purchase (productID);
			} else if( Application.platform == RuntimePlatform.IPhonePlayer) {
				Singleton<PaymentManager>.Instance.BuyProduct (productID);
				IOSNativeUtility.ShowPreloader ();
			} else if (Application.isEditor) {
				if (OnProductPurchasedEvent != null) {
					OnProductPurchasedEvent.Invoke (productID, true, string.Empty, false);
				}
			}
		}

		/// <summary>
		/// Searches the Android inventory linearly by SKU. If nothing matches, it returns an
		/// IAPProduct with default fields (null strings, zero price) rather than null.
		/// </summary>
		public IAPProduct GetProductDetails (string produceID)
		{
			GoogleProductTemplate product = null;
			foreach (GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
				if (p.SKU.Equals (produceID)) {
					product = p;
					break;
				}
			}
			IAPProduct pt = new IAPProduct ();
			if (product != null) {
				pt.productId = produceID;
				pt.title = product.Title;
				pt.description = product.Description;
				pt.price = product.Price;
				pt.localizedPrice = product.LocalizedPrice;
				pt.currencyCode = product.PriceCurrencyCode;
			}
			return pt;
		}

		public void RestoreNonConsumableItems()
		{
			Singleton<PaymentManager>.Instance.RestorePurchases();
		}
		#endregion

		#region ANDROID_CALLBACK
		private void OnBillingConnected(BillingResult result) {
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
			if (result.IsSuccess) {
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveAndroidProductsFinised;
				AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			}
		}

		/// <summary>
		/// Initialization counts as complete only here, after product details load. The initialized
		/// event fires before the inventory events, which fire once per owned SKU.
		/// </summary>
		private void OnRetrieveAndroidProductsFinised(BillingResult result) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveAndroidProductsFinised;
			//populate inventory
			if (result.IsSuccess) {
				//initialized successfully..now trigger initialized callback

				m_isInit = true;
				if (OnIAPInitializedEvent != null) {
					OnIAPInitializedEvent.Invoke ();
				}

				for (int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; i++) {
					if (OnAndroidInventoryLoadedEvent != null) {
						OnAndroidInventoryLoadedEvent.Invoke(AndroidInAppPurchaseManager.Client.Inventory.Purchases[i].SKU);
					}
				}
			}
		}
		#endregion
		#region IOS_CALLBACK
		private void OnStoreKitInitCompleteHandler(Result result) {
			SA.IOSNative.StoreKit.PaymentManager.OnStoreKitInitComplete -= OnStoreKitInitCompleteHandler;

			if(result.IsSucceeded) {
				//initialized successfully..now trigger initialized callback
				m_isInit = true;
				if (OnIAPInitializedEvent != null) {
					OnIAPInitializedEvent.Invoke ();
				}
			} else {

				Debug.Log("Init Failed:" + result.Error.Code + " / " + result.Error.Message);
			}
		}
		#endregion

		#region ANDROID_CALLBACK
		private List<string> pendingConsumables;
		/// <summary>
		/// A consumable SKU is consumed and dropped from the pending list only on success; after a
		/// failure it stays pending. Listeners are notified either way, with the store's message.
		/// </summary>
		private void OnAndroidProductPurchased(BillingResult result) {
			string sku = result.Purchase.SKU;
			bool isConsumable = pendingConsumables.Contains (sku);
			if (result.IsSuccess && isConsumable) {
				AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
                pendingConsumables.Remove (sku);
			}

			if (OnProductPurchasedEvent != null) {
				OnProductPurchasedEvent.Invoke (sku, result.IsSuccess, result.Message, isConsumable);
			}
		}

		private static void OnAndroidProductConsumed(BillingResult result) {
			Debug.Log ("OnAndroidProductConsumed " + result.Purchase.SKU);
		}
		#endregion
		#region IOS_CALLBACK
		/// <summary>
		/// Purchased and Restored both report success, and Failed reports the store's error
		/// message. Deferred only logs, so listeners hear nothing until a later result.
		/// </summary>
		private void OnAppleTransactionComplete(SA.IOSNative.StoreKit.PurchaseResult response) {
			IOSNativeUtility.HidePreloader ();
			IAPProduct pt = GetProductDetails (response.ProductIdentifier);
			switch(response.State) {
			case PurchaseState.Purchased:
			case PurchaseState.Restored:
				if (OnProductPurchasedEvent != null) {
					OnProductPurchasedEvent.Invoke (response.ProductIdentifier, true, string.Empty, pt.isConsumable);
				}
				break;
			case PurchaseState.Failed:
				if (OnProductPurchasedEvent != null) {
					OnProductPurchasedEvent.Invoke (response.ProductIdentifier, false, response.Error.Message, pt.isConsumable);
				}
				break;
			case PurchaseState.Deferred:
				Debug.Log("Purchase Deffered.");
				break;
			}
		}
		#endregion
	}
}
