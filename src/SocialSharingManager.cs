/*
 * Opens the Android share intent with a caption and message, attaching the image only when one is
 * given.
 */
using UnityEngine;

public class SocialSharingManager {

	//for showing share dialog of user's choice
	public static void ShowNativeShareDialog(string caption, string message, Texture2D image = null )
	{
		if (image == null) {
			AndroidSocialGate.StartShareIntent (caption, message, string.Empty);
		} else {
			AndroidSocialGate.StartShareIntent (caption, message, image, string.Empty);
		}
	}
}
