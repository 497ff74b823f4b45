/*
 * Writes the hero chosen on UIManager and its lock state into the label, as in "Hero 2 : Locked".
 * UIManager's Awake must already have run, or SharedInstance is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserHeroSelection : MonoBehaviour {

	[SerializeField]
	private Text heroLabel;

	public void ShowSelectedHero ()
	{
		int hero = UIManager.SharedInstance.CurrentSelectedHero;
		heroLabel.text = string.Format ("Hero {0} : {1}", hero, UserHeroController.SharedInstance.IsHeroUnlocked (hero) ? "Unlocked" : "Locked");
	}
}
