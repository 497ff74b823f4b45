using UnityEngine;

public class RateUs : MonoBehaviour {

	[SerializeField]
	private string iOSAppID = string.Empty;
	[SerializeField]
	private string androidAppID = string.Empty;

	#region SINGLETON
	private static RateUs _instance;
	public static RateUs SharedInstance
	{
		get
		{
			return _instance;
		}
	}
	#endregion
	[HideInInspector]
	public int GamePlayNumber;
	#region UNITY_CALLBACKS
	private void Awake ()
	{
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (gameObject);
			Init ();
		} else {
			DestroyImmediate (gameObject);
		}
	}
	#endregion

	#region PUBLIC_METHODS
	public bool ShowRateUsAtLevel (int levelNumber)
	{
		if (GamePlayNumber == levelNumber && PlayerPrefs.GetInt ("isRated", 0) == 0) {
			ShowRateUs (false);
			return true;
		}
		return false;
	}

	public void ShowRateUs (bool showForced = false)
	{
		if (!showForced && PlayerPrefs.GetInt ("isRated", 0) == 1) {
			#if UNITY_ANDROID
			AndroidMessage.Create ("Thanks for Support!", "You already have rated.");
			#else
			IOSMessage.Create ("Thanks for Support!", "You already have rated.");
			#endif
			return;
		}
		#if UNITY_ANDROID
		AndroidRateUsPopUp rateUs = AndroidRateUsPopUp.Create("Like this game?", "Your rating help us a lot in understanding what user wants!", "market://details?id="+androidAppID);
		rateUs.ActionComplete += OnRatePopUpClose;
		#elif UNITY_IOS
		IOSRateUsPopUp iosPopup = IOSRateUsPopUp.Create(iOSAppID);
		iosPopup.ActionComplete += OnRatePopUpClose;
		#endif
	}
	#endregion

	#region PRIVATE_METHODS
	private void OnRatePopUpClose(IOSDialogResult result) {
        switch (result) {
		case IOSDialogResult.RATED:
			PlayerPrefs.SetInt ("isRated",1);
                    break;
		case IOSDialogResult.REMIND:
                    break;
		case IOSDialogResult.DECLINED:
			PlayerPrefs.SetInt ("isRated",1);
                    break;
        }
    }
    private void OnRatePopUpClose(AndroidDialogResult result) {
        switch (result) {
		case AndroidDialogResult.RATED:
			PlayerPrefs.SetInt ("isRated",1);
                    break;
		case AndroidDialogResult.REMIND:
                    break;
		case AndroidDialogResult.DECLINED:
			PlayerPrefs.SetInt ("isRated",1);
                    break;
        }
    }

    private void Init ()
    {
        IOSNativeSettings.Instance.AppleId = iOSAppID;
    }
	#endregion
}
