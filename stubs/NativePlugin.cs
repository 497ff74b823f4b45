// Stand-in for the Android/iOS native plugin: its store (billing), local notification, dialog and sharing classes, with the
// members the game calls. The device and store services are not rebuilt: billing answers unpaid (only a test's own call,
// through the internal members, can make it answer paid or hold a product as owned); notifications, dialogs and the share
// sheet are written to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Pattern
{
	public static class Singleton<T> where T : MonoBehaviour
	{
		private static T _instance;
		public static T Instance
		{
			get {
				if (_instance == null)
					_instance = new GameObject (typeof (T).Name).AddComponent<T> ();
				return _instance;
			}
		}
	}
}

namespace SA.Common.Models
{
	public class Error { public int Code; public string Message; }
	public class Result { public bool IsSucceeded; public Error Error; }
}

namespace SA.Common.Util
{
	public static class IdFactory
	{
		private static int s_lastId;
		public static int NextId { get { return ++s_lastId; } }
	}
}

namespace SA.IOSNative.StoreKit
{
	public enum PurchaseState { Purchased, Restored, Failed, Deferred }
	public class PurchaseResult { public string ProductIdentifier; public PurchaseState State; public SA.Common.Models.Error Error; }

	public class PaymentManager : MonoBehaviour
	{
		/// <summary>
		/// never raised in this stub; the plugin's StoreKit raises it once its initialization ends.
		/// </summary>
		public static event Action<SA.Common.Models.Result> OnStoreKitInitComplete;
		/// <summary>
		/// raises no event here, so no purchase result reaches any listener; the plugin reports an
		/// App Store purchase's outcome through an event.
		/// </summary>
		public void BuyProduct (string productId) { Debug.Log ("[StoreKit] no App Store here: " + productId + " not bought"); }
		public void RestorePurchases () { Debug.Log ("[StoreKit] restore: nothing was paid for, nothing restored"); }
	}
}

public static class IOSNativeUtility
{
	public static void ShowPreloader () { Debug.Log ("[Preloader] shown"); }
	public static void HidePreloader () { Debug.Log ("[Preloader] hidden"); }
}

public class IOSNativeSettings
{
	public static readonly IOSNativeSettings Instance = new IOSNativeSettings ();
	public string AppleId;
}

#region BILLING
public class AndroidNativeSettings
{
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings ();
	public string base64EncodedPublicKey;
}

public class GoogleProductTemplate
{
	public string SKU, Title, Description, LocalizedPrice, PriceCurrencyCode;
	public float Price;
}

public class GooglePurchaseTemplate { public string SKU; }

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate> ();
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate> ();
}

public class BillingResult
{
	public bool IsSuccess;
	public string Message;
	public GooglePurchaseTemplate Purchase;
}

public class AndroidInAppPurchaseManager : MonoBehaviour
{
	public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;
	public static AndroidInAppPurchaseManager Client { get { return Singleton<AndroidInAppPurchaseManager>.Instance; } }

	//what the store's console lists for each SKU
	public List<GoogleProductTemplate> Listing = new List<GoogleProductTemplate> ();
	public AndroidInventory Inventory = new AndroidInventory ();
	internal bool paid;
	private List<string> m_skus = new List<string> ();

	public void AddProduct (string sku) { m_skus.Add (sku); }

	public void Connect ()
	{
		Debug.Log ("[Billing] connected, public key " + AndroidNativeSettings.Instance.base64EncodedPublicKey);
		// answers inside the call, before Connect returns; the plugin's billing service answers
		// later, once the store replies.
		ActionBillingSetupFinished?.Invoke (new BillingResult { IsSuccess = true, Message = "Setup successful." });
	}

	public void RetrieveProducDetails ()
	{
		Inventory.Products = m_skus.Select (sku => Listing.FirstOrDefault (p => p.SKU == sku) ?? new GoogleProductTemplate { SKU = sku }).ToList ();
		ActionRetrieveProducsFinished?.Invoke (new BillingResult { IsSuccess = true, Message = Inventory.Products.Count + " products" });
	}

	public void Purchase (string sku)
	{
		BillingResult result = new BillingResult { IsSuccess = paid, Purchase = new GooglePurchaseTemplate { SKU = sku } };
		result.Message = paid ? "Purchase successful." : "Payment declined: no payment was made for " + sku;
		if (paid)
			Inventory.Purchases.Add (result.Purchase);
		ActionProductPurchased?.Invoke (result);
	}

	public void Consume (string sku)
	{
		Inventory.Purchases.RemoveAll (p => p.SKU == sku);
		ActionProductConsumed?.Invoke (new BillingResult { IsSuccess = true, Purchase = new GooglePurchaseTemplate { SKU = sku } });
	}

	//a client that goes away takes its listeners with it
	void OnDisable ()
	{
		ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;
	}
}
#endregion

#region NOTIFICATIONS
public class AndroidNotificationBuilder
{
	private string m_text;
	public AndroidNotificationBuilder (int id, string title, string message, int time)
	{
		m_text = string.Format ("#{0} \"{1}\" \"{2}\" in {3} s", id, title, message, time);
	}
	public void ShowIfAppIsForeground (bool show) { m_text += show ? ", shown in foreground" : ""; }
	public void SetBigPicture (Texture2D picture) { m_text += ", picture " + picture.name; }
	public void SetIconName (string name) { m_text += ", icon " + name; }
	public void SetSoundName (string name) { m_text += ", sound " + name; }
	public void SetVibration (bool vibration) { m_text += vibration ? ", vibration" : ""; }
	public override string ToString () { return m_text; }
}

public class AndroidNotificationManager : MonoBehaviour
{
	private List<AndroidNotificationBuilder> m_pending = new List<AndroidNotificationBuilder> ();

	public void ScheduleLocalNotification (AndroidNotificationBuilder builder)
	{
		m_pending.Add (builder);
		Debug.Log ("[Notifications] scheduled " + builder);
	}

	public void CancelAllLocalNotifications ()
	{
		Debug.Log ("[Notifications] cancelled " + m_pending.Count);
		m_pending.Clear ();
	}
}
#endregion

#region DIALOGS_AND_SHARING
public enum AndroidDialogResult { RATED, REMIND, DECLINED }
public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class AndroidMessage
{
	public static AndroidMessage Create (string title, string message)
	{
		Debug.Log ("[Message] " + title + " " + message);
		return new AndroidMessage ();
	}
}

//open on the screen until the user answers
public class AndroidRateUsPopUp : MonoBehaviour
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidRateUsPopUp Create (string title, string message, string url)
	{
		Debug.Log ("[Rate popup] " + title + " " + message + " " + url);
		return new GameObject ("RateUsPopUp").AddComponent<AndroidRateUsPopUp> ();
	}

	public void Answer (AndroidDialogResult result)
	{
		Destroy (gameObject);
		ActionComplete?.Invoke (result);
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent (string caption, string message, string packageNamePattern)
	{
		Debug.Log ("[Share] " + caption + ": " + message);
	}
	public static void StartShareIntent (string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Debug.Log ("[Share] " + caption + ": " + message + " with image " + texture.name);
	}
}
#endregion
