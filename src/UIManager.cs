using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	[SerializeField]
	private GameObject m_levelsMenu;
	//holds GamePlayController and the level layouts
	[SerializeField]
	private GameObject m_gamePlay;
	[SerializeField]
	private GameObject m_levelClearPopup;
	[SerializeField]
	private Text m_rewardLabel;
	[SerializeField]
	private GameObject m_gameOverPopup;

	//level picked on the levels menu, from 1
	public int CurrentSelectedLevel { get; set; }
	//index into GamePlayController's vehicles
	public int CurrentSelectedHero { get; private set; }
	//highest level open to play, kept for the next runs
	public int UnlockedLevelNumber
	{
		get { return PlayerPrefs.GetInt ("UnlockedLevelNumber", 1); }
		set { PlayerPrefs.SetInt ("UnlockedLevelNumber", value); }
	}

	private static UIManager _instance;
	public static UIManager SharedInstance{ get{ return _instance; } }
	private void Awake ()
	{
		if (_instance == null) {
			_instance = this;
		} else {
			DestroyImmediate (this.gameObject);
		}
	}

	public void OnLevelsMenuNextClicked ()
	{
		m_levelsMenu.SetActive (false);
		m_gamePlay.SetActive (true);
	}

	public void ShowGameClear (int rewardAmount)
	{
		m_rewardLabel.text = rewardAmount.ToString ();
		m_levelClearPopup.SetActive (true);
		AudioManager.SharedInstance.PlayGameCompleteSound ();
	}

	public void ShowGameOver ()
	{
		m_gameOverPopup.SetActive (true);
		AudioManager.SharedInstance.PlayGameOverSound ();
	}
}
