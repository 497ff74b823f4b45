/*
 * Schedules a configurable list of Android local notifications each time the app pauses. It
 * cancels all of them when the app resumes and when the manager first starts. A single instance
 * persists across scenes, and the list can grow at runtime through
 * AddLocalNotificationToScheduler.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LocalNotifications
{
	[System.Serializable]
	public class LocalNotificationModel
	{
		public string title;
		public string message;
		public int timeDelayInSeconds;
		/// <summary>
		/// When false, customParams is not applied to the builder.
		/// </summary>
		[Header("Customize Local Notification")]
		public bool useCustomParams;
		public LocalNotificationSettings customParams;
	}

	[System.Serializable]
	public class LocalNotificationSettings
	{
		public bool isVibrationEnabled;
		[Tooltip("All icons and sound for local notifications should be saved in Plugins/Android/AN_Res/res/drawable and Plugins/Android/AN_Res/res/raw accordingly.")]
		public string soundName;
		[Tooltip("All icons and sound for local notifications should be saved in Plugins/Android/AN_Res/res/drawable and Plugins/Android/AN_Res/res/raw accordingly.")]
		public string iconName;
	}

	public class LocalNotificationManager : MonoBehaviour
	{
		[SerializeField]
		private Texture2D icon;
		[SerializeField]
		private List<LocalNotificationModel> localNotifiactions;


	#region SINGLETON
	private static LocalNotificationManager _instance;
	public static LocalNotificationManager SharedInstance
	{
		get
		{
			return _instance;
		}
    }
		#endregion
		#region UNITY_CALLBACKS
		private void Awake ()
		{
			if (_instance == null) {
				_instance = this;
				DontDestroyOnLoad (gameObject);
			} else {
				DestroyImmediate (gameObject);
			}
		}
		// Use this for initialization
		private void Start ()
		{
			Init ();
		}

		#endregion
		#region PUBLIC_METHODS
		/// <summary>
		/// An added model is scheduled only at the next pause, not immediately.
		/// </summary>
		public void AddLocalNotificationToScheduler (LocalNotificationModel notif)
		{
			localNotifiactions.Add (notif);
		}
		#endregion

		#region PRVIATE_METHODS

		/// <summary>
		/// Clears notifications left over from an earlier background session when the manager
		/// starts.
		/// </summary>
		private void Init ()
		{
			SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications ();
		}

		/// <summary>
		/// Each pause schedules the whole list again, with a fresh ID from IdFactory for each
		/// notification. Each resume cancels them all, so repeated pause and resume cycles don't
		/// pile up duplicates.
		/// </summary>
		private void OnApplicationPause (bool isPaused)
		{
			if (isPaused) {
				ScheduleNotifications ();
			} else {
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications ();
			}
		}

		private void ScheduleNotifications ()
		{
			for (int i = 0; i < localNotifiactions.Count; i++) {
				AndroidNotificationBuilder builder = new AndroidNotificationBuilder (SA.Common.Util.IdFactory.NextId, localNotifiactions [i].title, localNotifiactions [i].message, localNotifiactions [i].timeDelayInSeconds);
				builder.ShowIfAppIsForeground (true);
				// The big picture is optional; without an icon texture, notifications are built
				// without one.
				if (icon != null)
					builder.SetBigPicture (icon);
				if (localNotifiactions [i].useCustomParams) {
					builder.SetIconName (localNotifiactions [i].customParams.iconName);
					builder.SetSoundName (localNotifiactions [i].customParams.soundName);
					builder.SetVibration (localNotifiactions [i].customParams.isVibrationEnabled);
				}
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification (builder);
			}
		}
		#endregion
	}
}
