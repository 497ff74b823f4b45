using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GameObject name must be the level number, e.g. "3". Awake parses it, and a non-numeric name
/// throws.
/// </summary>
public class LevelView : MonoBehaviour {

	[SerializeField]
	private Text levelNumberLabel;
	[SerializeField]
	private Sprite lockSprite;
	[SerializeField]
	private Sprite unlockSprite;

	//exposing these variables within class only
	private int levelNumber;
	private Button button;

	//Private methods
	void Awake ()
	{
		//fetching level number
		levelNumber = int.Parse(transform.name);
		button = GetComponent<Button>();
	}

	/// <summary>
	/// Lock state is refreshed each time the button is shown, so a level unlocked by a win appears
	/// open on return.
	/// </summary>
	void OnEnable ()
	{
		//to check locked level and unlocked level
		if (levelNumber <= UIManager.SharedInstance.UnlockedLevelNumber) {
			button.interactable = true;
			button.GetComponent<Image> ().sprite = unlockSprite;
		} else {
			button.interactable = false;
			button.GetComponent<Image>().sprite = lockSprite;
		}
	}
	// Use this for initialization
	void Start () {
		//showing level number
		levelNumberLabel.text = string.Format ("{0:D2}", levelNumber);
	}

	//Public methods
	public void OnLevelSelected()
	{
		AudioManager.SharedInstance.PlayLevelButtonSound ();
		Debug.Log ("Level: " + levelNumber + " is selected.");
		// Levels are 1-based, and any level up to UnlockedLevelNumber is playable.
		if (UIManager.SharedInstance.UnlockedLevelNumber >= levelNumber) {
			UIManager.SharedInstance.CurrentSelectedLevel = levelNumber;
			UIManager.SharedInstance.OnLevelsMenuNextClicked ();
		}
	}
}
