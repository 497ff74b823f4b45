using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GamePlayController : MonoBehaviour {

	[HideInInspector]//check in countdowtimer coroutine function too
	public bool isLevelFinished = false;

	[SerializeField]
	private Text m_timerLabel;
	[SerializeField]
	private GameObject m_finishLine;
	[SerializeField]
	private GameObject m_arrow;
	//controls...different area assigned instead of button for better experience
	[SerializeField]
	private RCC_UIController brakeBtn;
	[SerializeField]
	private RCC_UIController raceBtn;
	[SerializeField]
	private RCC_UIController backBtn;
	[SerializeField]
	private RCC_UIController leftBtn;
	[SerializeField]
	private RCC_UIController rightBtn;

	[SerializeField]
	private GameObject[] m_vehicles;

	//set here, one value per level
	[SerializeField]
	private int[] m_levelTime;

	[SerializeField]
	private DayAndNightControl m_dayCycleController;

	[SerializeField]
	private GameObject m_fireworks;

	[SerializeField]
	private GameObject m_checkPoint;
	[SerializeField]
	private Material m_cpGreen;
	[SerializeField]
	private Material m_cpYellow;

	/// <summary>
	/// Seconds remaining. The timer runs it down to -1 before the level is lost.
	/// </summary>
	private int m_timeLeft;
	/// <summary>
	/// The upcoming yellow checkpoint. It is turned green and tagged when the current one is
	/// passed.
	/// </summary>
	private GameObject m_prevInActiveCP;
	private Transform[] m_cpList;
	/// <summary>
	/// Index in m_cpList of the checkpoint spawned most recently.
	/// </summary>
	private int m_currentCP;
	//GET SINGLETON INSTANCE
	private static GamePlayController _controller;
	public static GamePlayController SharedInstance
	{
		get
		{
			return _controller;
		}
	}
	// Called at start when gameobject is about to be initiliazed
	void Awake()
	{
		//assigning instance
		if(_controller == null)
		{
			_controller = this;
		}
		else
		{
			DestroyImmediate (gameObject);
		}
	}

	// Use this for initialization
	//Called after Awake()
	void Start () {
		AudioManager.SharedInstance.PlayGamePlayBGSound ();
	
		InitLevel ();
	}

	public void OnToggleLightsClicked( bool state )
	{
		RCC_CarControllerV3 carv3 = FindObjectOfType<RCC_CarControllerV3> ();
		carv3.highBeamHeadLightsOn = !carv3.highBeamHeadLightsOn;
	}
	public void OnGameWin()
	{
		// The timer is stopped before the guard, so a win always halts the countdown.
		StopCoroutine ("CountDownTimer");
		if (isLevelFinished) {
			return;
		}
		isLevelFinished = true;
		// Time taken is level time minus time left, e.g. 120 - 45 = 75 seconds.
		print ("TIME TAKEN = " + (m_levelTime[UIManager.SharedInstance.CurrentSelectedLevel-1] - m_timeLeft) + " for level number " + UIManager.SharedInstance.CurrentSelectedLevel);

		// Only winning the highest unlocked level unlocks the next one. Replaying earlier levels
		// unlocks nothing.
		if (UIManager.SharedInstance.CurrentSelectedLevel == UIManager.SharedInstance.UnlockedLevelNumber) {
			UIManager.SharedInstance.UnlockedLevelNumber++;
		}

		// Holding brake and releasing every other control brings the car to a stop.
		brakeBtn.pressing = true;
		raceBtn.pressing = false;
		backBtn.pressing = false;
		leftBtn.pressing = false;
		rightBtn.pressing = false;

		// Child 0 holds one child per level, indexed by the 1-based CurrentSelectedLevel. Each
		// level has spawn point, checkpoints and finish line at children 0, 1 and 2.
		Transform finish = transform.GetChild (0).GetChild (UIManager.SharedInstance.CurrentSelectedLevel - 1).GetChild (2);
		Instantiate (m_fireworks, finish.position, finish.rotation);
		GameObject.FindGameObjectWithTag ("FinishLine").transform.GetChild (1).gameObject.SetActive (true);
		//Show Game Win UI Here...
		Invoke("showLevelClearPopup", 5f);//5 sec to play with fireworks
	}

	void showLevelClearPopup ()
	{
		// Integer division: 14 seconds left gives 1000 + 7000/7 = 2000, and 0 seconds gives 1000.
		int rewardAmount = 1000 + ((500 * m_timeLeft) / 7);
		UIManager.SharedInstance.ShowGameClear (rewardAmount);
	}
	public void OnGameLose()
	{
		//this is to prevent this function called again in countDownTimer coroutine
		if (isLevelFinished) {
			return;
		}
		isLevelFinished = true;

		//Show Game Lose UI here...
		UIManager.SharedInstance.ShowGameOver ();

		brakeBtn.pressing = true;
		raceBtn.pressing = false;
		backBtn.pressing = false;
		leftBtn.pressing = false;
		rightBtn.pressing = false;
	}

	void InitLevel()
	{
		//select the game entities with respect to current level
		Transform playerSpawnPoint = transform.GetChild (0).GetChild (UIManager.SharedInstance.CurrentSelectedLevel-1).GetChild (0);
		// Same hierarchy as in OnGameWin. An out-of-range level throws here.
		Transform checkPoints = transform.GetChild (0).GetChild (UIManager.SharedInstance.CurrentSelectedLevel -1).GetChild (1);
		Transform finishLine = transform.GetChild (0).GetChild (UIManager.SharedInstance.CurrentSelectedLevel -1).GetChild (2);

		//get the user game object for current level
		GameObject player = m_vehicles[UIManager.SharedInstance.CurrentSelectedHero];
		//random time of day
		m_dayCycleController.currentTime = Random.Range(0f,1f);//bcz range is in between 0 and 1

		//setting check points
		m_cpList = new Transform[checkPoints.childCount];
		// Child order of the checkpoints container defines the route order.
		for (int i = 0; i < checkPoints.childCount; i++) {
			m_cpList[i] = checkPoints.GetChild (i);
		}
		m_currentCP = 0;
		// Index 1 is spawned right after without a check, so a level needs at least two
		// checkpoints.
		Transform firstCP = Instantiate (m_checkPoint, m_cpList [m_currentCP].position, m_cpList [m_currentCP].rotation).transform;
		firstCP.GetComponent<Renderer> ().material = m_cpGreen;
		firstCP.gameObject.tag = "CheckPoint";

		m_currentCP++;
		// Only the next checkpoint is previewed in yellow. Later ones are spawned one at a time by
		// EnableNextCP.
		m_prevInActiveCP = Instantiate (m_checkPoint, m_cpList [m_currentCP].position, m_cpList [m_currentCP].rotation);
		m_prevInActiveCP.GetComponent<Renderer> ().material = m_cpYellow;


		//add the finish line
		Instantiate(m_finishLine, finishLine.position, finishLine.rotation);

		//add the active compatible racing machine depending on user selection
		GameObject car = Instantiate (player, playerSpawnPoint.position, playerSpawnPoint.rotation);
		 FindObjectOfType<RCC_Camera>().SetPlayerCar(car);	
		// Parented to the car so the arrow follows it.
		GameObject directionArrow = Instantiate (m_arrow, car.transform);
		directionArrow.GetComponent<ArrowDirection> ().UpdateTarget (firstCP);

		//next call the function to setup timer..which also start the counting and if reached then call game lose
		m_timeLeft = m_levelTime[UIManager.SharedInstance.CurrentSelectedLevel-1];
		// Stopping before starting ensures only one countdown runs. Stopping by name only affects
		// coroutines started by name.
		StopCoroutine ("CountDownTimer");
		StartCoroutine ("CountDownTimer");

		isLevelFinished = false;
	}

	IEnumerator CountDownTimer()
	{
		// Runs while the time is >= 0, so "00:00" shows for a full second before the loss.
		while (m_timeLeft >= 0) 
		{
			// E.g. 125 seconds shows as "Time Left : 02:05".
			m_timerLabel.text = string.Format ("Time Left : {0:D2}:{1:D2}",m_timeLeft/60, m_timeLeft%60);
			yield return new WaitForSeconds (1.0f);
			m_timeLeft--;
		}
		OnGameLose ();
	}

	//for extra time
	public void ExtraTime()
	{
		isLevelFinished = false;//reset
		brakeBtn.pressing = false;
		// The finish is re-armed here only when no checkpoint is left. Otherwise EnableNextCP arms
		// it after the last one.
		if (FindObjectOfType<CheckPoint> () == null)//only once every CP is passed
			FindObjectOfType<FinishLine> ().ResetFinishLine ();//again made it true

		// Adds half the level time with integer division, e.g. 121 gives 60 extra seconds.
		m_timeLeft += (m_levelTime [UIManager.SharedInstance.CurrentSelectedLevel - 1]) / 2;//half value
		StopCoroutine ("CountDownTimer");
		StartCoroutine ("CountDownTimer");
	}

	public void EnableNextCP()
	{
		// Past the end of the list means the last checkpoint was just cleared.
		if (m_currentCP >= m_cpList.Length) {
			//activate the finish line
			FinishLine finishLine = FindObjectOfType<FinishLine> ();
			finishLine.isFinishActive = true;
			FindObjectOfType<ArrowDirection> ().UpdateTarget (finishLine.transform);
		} else {
			//firs paint the previous CP
			m_prevInActiveCP.GetComponent<Renderer> ().material = m_cpGreen;
			m_prevInActiveCP.tag = "CheckPoint";//changed
											 //point the arrow to this second CP
			FindObjectOfType<ArrowDirection>().UpdateTarget (m_prevInActiveCP.transform);

			m_currentCP++;
			// After the last entry is promoted, no yellow one is spawned. The next pass then
			// reaches the finish branch.
			if (m_currentCP < m_cpList.Length) {
				//now we again start the the inactive CP but not all like first time
				m_prevInActiveCP = Instantiate (m_checkPoint, m_cpList [m_currentCP].position, m_cpList [m_currentCP].rotation);
				m_prevInActiveCP.GetComponent<Renderer> ().material = m_cpYellow;
			}
		}
	}
}
