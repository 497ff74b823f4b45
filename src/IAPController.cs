using System.Collections.Generic;
using UnityEngine;
using IAP;

public class IAPController : MonoBehaviour {

	[SerializeField]
	private string androidSecretKey;
	[SerializeField]
	private List<string> androidSKU;
	[SerializeField]
	private List<string> iosProductID;

	#region SINGLETON
	private static IAPController _controller;
	public static IAPController SharedInstance
	{
		get
		{
			return _controller;
		}
	}

	public bool IsIAPInitialized
	{
		get
		{
			return IAPManager.SharedInstance.IsInAppInitialized ();
		}
	}
	#endregion
	#region CALLBACKS
	private void Awake ()
	{
		if (_controller == null) {
			_controller = this;
			DontDestroyOnLoad (gameObject);
		} else {
			DestroyImmediate (gameObject);
		}
	}

	private void OnEnable()
	{
		IAPManager.SharedInstance.OnIAPInitializedEvent += OnIAPInitSuccess;
		IAPManager.SharedInstance.OnAndroidInventoryLoadedEvent += OnAndroidInventoryLoadedSuccess;
		IAPManager.SharedInstance.OnProductPurchasedEvent += OnProductPurchased;
	}
	// Use this for initialization
	void Start () {
		IAPManager.SharedInstance.InitIAP (iosProductID, androidSKU, androidSecretKey);
	}

	void OnDisable ()
	{
		IAPManager.SharedInstance.OnIAPInitializedEvent -= OnIAPInitSuccess;
		IAPManager.SharedInstance.OnAndroidInventoryLoadedEvent -= OnAndroidInventoryLoadedSuccess;
		IAPManager.SharedInstance.OnProductPurchasedEvent -= OnProductPurchased;
	}
	#endregion

	#region PUBLIC_METHODS
	public List<string> GetAllProductIDs()
	{
		#if UNITY_ANDROID
		return androidSKU;
		#else
		return iosProductID;
		#endif
	}
	public string GetProductID(int index)
	{
		#if UNITY_ANDROID
		return androidSKU[index];
		#else
		return iosProductID[index];
		#endif
	}
	public IAPProduct GetProductDetails(int index)
	{
		return GetProductDetails (GetProductID(index));
	}

	public IAPProduct GetProductDetails(string productID)
	{
		return IAPManager.SharedInstance.GetProductDetails (productID);
	}

	public void PurchaseConsumableProduct(int index)
	{
		PurchaseConsumableProduct (GetProductID (index));
	}

	public void PurchaseConsumableProduct(string productID)
	{
		IAPManager.SharedInstance.PurchaseConsumableItem (productID);
	}

	public void PurchaseNonConsumableProduct(int index)
	{
		PurchaseNonConsumableProduct (GetProductID (index));
	}

	public void PurchaseNonConsumableProduct(string productID)
	{
		IAPManager.SharedInstance.PurchaseNonConsumableItem (productID);
	}

	public void RestorePurchases()
	{
		IAPManager.SharedInstance.RestoreNonConsumableItems ();
	}
	#endregion
	#region PRIVATE_METHODS
	private void OnIAPInitSuccess()
	{
		Debug.Log ("In App Purchase Manger Initialized!!!");
	}

	private void OnAndroidInventoryLoadedSuccess(string productID)
	{
		AwardIAP (productID);
	}

	private void OnProductPurchased (string productID, bool result, string errorMessage, bool isConsumable)
	{
		if (result) {
			AwardIAP (productID);
		} else {
			Debug.Log ("InApp Purchase Failed. Reason = " + errorMessage);
		}
	}
	private void AwardIAP(string purchasedProduct)
	{
		Debug.Log ("Award user against purchased item.");
		List<string> productIDs = GetAllProductIDs ();
		if (purchasedProduct.Equals (productIDs [0])) {
			//ads free
			AdsManager.SharedInstance.DisableAllAds ();
		} else if (purchasedProduct.Equals (productIDs [1])) {
			//unlock hero
			UserHeroController.SharedInstance.OnUserHeroUnlockedSuccessfully (2);
			FindObjectOfType<UserHeroSelection> ().ShowSelectedHero ();
		}	
	}
	#endregion

}
