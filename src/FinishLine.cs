using UnityEngine;

public class FinishLine : MonoBehaviour {

	public bool isFinishActive = false;

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag ("PlayerCollider") && isFinishActive) {
			isFinishActive = false;//to avoid level finished when re-entering the finish line
			GamePlayController.SharedInstance.OnGameWin ();
		}
	}

	/// <summary>
	/// Re-arms the line after it was disarmed by a win. ExtraTime calls this once all checkpoints
	/// are gone.
	/// </summary>
	public void ResetFinishLine()
	{
		isFinishActive = true;
	}

}
