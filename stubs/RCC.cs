// Stand-in for the car controller asset: RCC_UIController, RCC_CarControllerV3 and RCC_Camera, with the members that
// GamePlayController calls. No driving physics.
using UnityEngine;

//a drive control (brake, gas, back, left, right) on the screen
public class RCC_UIController : MonoBehaviour {
	public bool pressing;
}

public class RCC_CarControllerV3 : MonoBehaviour {
	public bool highBeamHeadLightsOn;
}

//follows the player's car
public class RCC_Camera : MonoBehaviour {
	private GameObject m_playerCar;

	public void SetPlayerCar (GameObject player)
	{
		m_playerCar = player;
		Debug.Log ("[RCC_Camera] following " + player.name);
	}

	void Update () {
		if (m_playerCar)
			transform.position = m_playerCar.transform.position + new Vector3 (0f, 2f, -5f);
	}
}
