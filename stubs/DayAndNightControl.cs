// Stand-in for the day/night cycle asset's DayAndNightControl: the time of day, 0 to 1, that GamePlayController sets.
using UnityEngine;

public class DayAndNightControl : MonoBehaviour {
	public float currentTime;
}
