/*
 * On enable, the object deactivates itself unless the running platform's flag is set. Non-iPhone
 * platforms use the Android flag.
 */
using UnityEngine;

public class PlatformSpecificButton : MonoBehaviour {

	[SerializeField]
	private bool enableAndroid = false;
	[SerializeField]
	private bool enableApple = true;

	private void OnEnable ()
	{
		gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer ? enableApple : enableAndroid);
	}
}
