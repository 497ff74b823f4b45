/*
 * Keeps hero unlocks in PlayerPrefs under one key per index, "HeroUnlocked" plus the index, set to
 * 1. A lazily created shared instance records an unlock and answers whether a hero is open, where
 * index 0 needs no key.
 */
using UnityEngine;

public class UserHeroController {

	private static UserHeroController _instance;
	public static UserHeroController SharedInstance
	{
		get { return _instance ?? (_instance = new UserHeroController ()); }
	}

	public void OnUserHeroUnlockedSuccessfully (int heroIndex)
	{
		PlayerPrefs.SetInt ("HeroUnlocked" + heroIndex, 1);
		Debug.Log ("Hero " + heroIndex + " unlocked.");
	}

	//first hero is open from the start
	public bool IsHeroUnlocked (int heroIndex)
	{
		return heroIndex == 0 || PlayerPrefs.GetInt ("HeroUnlocked" + heroIndex, 0) == 1;
	}
}
