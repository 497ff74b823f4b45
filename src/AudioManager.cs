/*
 * Plays sound effects and looping background music through two serialized audio sources. The first
 * copy to wake claims the static instance and survives scene loads.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	[SerializeField]
	private AudioSource musicSource;
	[SerializeField]
	private AudioSource sfxSource;
	[SerializeField]
	private AudioClip buttonClip;
	[SerializeField]
	private AudioClip levelButtonClip;
	[SerializeField]
	private AudioClip gameOverClip;
	[SerializeField]
	private AudioClip gameCompleteClip;
	[SerializeField]
	private AudioClip menuBGClip;
	[SerializeField]
	private AudioClip gamePlayBGClip;

	private static AudioManager _instance;
	public static AudioManager SharedInstance{ get{ return _instance; } }
	/// <summary>
	/// A later copy destroys its own game object at once, so SharedInstance keeps pointing at the
	/// first one.
	/// </summary>
	private void Awake ()
	{
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			DestroyImmediate (this.gameObject);
		}
	}

	public void PlayButtonClickedSound()
	{
		sfxSource.PlayOneShot (buttonClip);
	}
	public void PlayLevelButtonSound()
	{
		sfxSource.PlayOneShot (levelButtonClip);
	}
	public void PlayGameOverSound()
	{
		sfxSource.PlayOneShot (gameOverClip);
	}
	public void PlayGameCompleteSound()
	{
		sfxSource.PlayOneShot (gameCompleteClip);
	}
	/// <summary>
	/// The default volume of 0 leaves the music source's current volume unchanged. Any other value
	/// replaces it before the menu clip starts looping.
	/// </summary>
	public void PlayMenuBGSound (float volume = 0f)
	{
		if (volume != 0f) {
			musicSource.volume = volume;
		}
		musicSource.clip = menuBGClip;
		musicSource.loop = true;
		musicSource.Play ();
	}
	public void PlayGamePlayBGSound (float volume = 0f)
	{
		if (volume != 0f) {
			musicSource.volume = volume;
		}
		musicSource.clip = gamePlayBGClip;
		musicSource.loop = true;
		musicSource.Play ();
	}

	public void PauseBGMusic()
	{
		musicSource.Pause ();
	}

	public void StopBGMusic()
	{
		musicSource.Stop ();
	}

}
