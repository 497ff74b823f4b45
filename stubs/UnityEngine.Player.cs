// Stand-in for the Unity player's loop, for the host only: lets game time pass in frames (Start, Update, due coroutines
// and Invokes, then the end-of-frame destroys) and clears every object and PlayerPrefs for a fresh start.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		internal class Routine
		{
			internal MonoBehaviour owner;
			internal string name;
			internal IEnumerator body;
			internal float due;
		}
		internal static float time;
		internal static List<Routine> routines = new List<Routine> ();
		internal static List<GameObject> doomed = new List<GameObject> ();

		//a coroutine runs to its next yield, an Invoke calls its method
		internal static void Resume (Routine r)
		{
			routines.Remove (r);
			if (r.body == null) {
				r.owner.Receive (r.name, null);
			} else if (r.body.MoveNext ()) {
				WaitForSeconds wait = r.body.Current as WaitForSeconds;
				r.due = time + (wait == null ? 0f : wait.seconds);
				routines.Add (r);
			}
		}

		//a frame is a quarter of a second of game time
		public static void Frame ()
		{
			time += 0.25f;
			for (bool any = true; any;) {
				any = false;
				foreach (MonoBehaviour b in Behaviours ().Where (b => !b.started)) {
					b.started = any = true;
					b.Receive ("Start", null);
				}
			}
			foreach (MonoBehaviour b in Behaviours ())
				if (b.started && b && b.gameObject.activeInHierarchy)
					b.Receive ("Update", null);
			foreach (Routine r in routines.Where (r => r.due <= time).ToArray ())
				if (!r.owner)
					routines.Remove (r);
				else if (routines.Contains (r))
					Resume (r);
			doomed.ForEach (g => g.Remove ());
			doomed.Clear ();
		}

		public static void Run (float seconds)
		{
			for (float end = time + seconds; time < end;)
				Frame ();
		}

		public static void Clear ()
		{
			GameObject.all.ToList ().ForEach (g => g.Remove ());
			routines.Clear ();
			doomed.Clear ();
			time = 0f;
			PlayerPrefs.DeleteAll ();
		}

		private static MonoBehaviour[] Behaviours ()
		{
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.awoken).ToArray ();
		}
	}
}
