/*
 * A lazily created shared instance turns ads off for good by storing 1 under "AdsDisabled" in
 * PlayerPrefs, and logs it.
 */
using UnityEngine;

public class AdsManager {

	private static AdsManager _instance;
	public static AdsManager SharedInstance
	{
		get { return _instance ?? (_instance = new AdsManager ()); }
	}

	//ads free for good
	public void DisableAllAds ()
	{
		PlayerPrefs.SetInt ("AdsDisabled", 1);
		Debug.Log ("All ads disabled.");
	}
}
