// Stand-in for the Unity engine (UnityEngine.dll): the value types, assets, audio, PlayerPrefs, Application, Debug, Random
// and attributes that the game's scripts call. The speaker writes what it plays to the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }
	}

	public class Material : Object { }
	public class Texture2D : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Collider : Component { }
	public class Renderer : Component { public Material material; }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; Debug.Log ("[" + name + "] plays " + clip.name + (loop ? " (loop)" : "")); }
		public void Pause () { isPlaying = false; Debug.Log ("[" + name + "] paused"); }
		public void Stop () { isPlaying = false; Debug.Log ("[" + name + "] stopped"); }
		public void PlayOneShot (AudioClip clip) { Debug.Log ("[" + name + "] plays " + clip.name + " once"); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Random
	{
		private static System.Random s_random = new System.Random ();
		/// <summary>
		/// never returns max itself, since NextDouble stays below 1; Unity's float Range can return
		/// max.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)s_random.NextDouble () * (max - min); }
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	//the build's target, never the editor
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
	}

	//kept in memory, and in the file that Load names between runs
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> s_values = new Dictionary<string, int> ();
		private static string s_file;
		public static int GetInt (string key, int defaultValue = 0) { int v; return s_values.TryGetValue (key, out v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { s_values[key] = value; }
		public static void DeleteAll () { s_values.Clear (); }
		/// <summary>
		/// Unity loads stored prefs by itself; here nothing is read until Load is called, and Save
		/// writes only to the file Load named.
		/// </summary>
		public static void Load (string file)
		{
			s_file = file;
			if (File.Exists (file))
				foreach (string[] kv in File.ReadAllLines (file).Select (l => l.Split ('=')))
					s_values[kv[0]] = int.Parse (kv[1]);
		}
		public static void Save ()
		{
			if (s_file != null)
				File.WriteAllLines (s_file, s_values.Select (kv => kv.Key + "=" + kv.Value));
		}
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }
}
