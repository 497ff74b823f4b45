/*
 * When the player enters a tagged checkpoint, gameplay advances and the checkpoint is destroyed.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

	private void OnTriggerEnter(Collider collider)
	{
		if (gameObject.CompareTag ("CheckPoint") && collider.CompareTag ("PlayerCollider")) {
			GamePlayController.SharedInstance.EnableNextCP ();
			Destroy (gameObject);
		}
	}
}
