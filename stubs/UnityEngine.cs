// Stand-in for the Unity engine (UnityEngine.dll): Object, GameObject, Component, Behaviour, MonoBehaviour and Transform,
// plain objects in memory with the members the game's scripts call. Player (UnityEngine.Player.cs) drives their frames.
// No physics, rendering or scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_name;
		internal bool destroyed;
		public virtual string name { get { return m_name; } set { m_name = value; } }

		//a destroyed object compares equal to null, as in the engine
		public static bool operator == (Object a, Object b) { return IsNull (a) ? IsNull (b) : !IsNull (b) && ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }
		public override bool Equals (object o) { return ReferenceEquals (this, o); }
		public override int GetHashCode () { return base.GetHashCode (); }
		private static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		/// <summary>
		/// only a GameObject can be copied here; Unity's Instantiate also copies a single component
		/// together with its object.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = Clone ((GameObject)(Object)original, null, "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy.Wake ();
		}
		public static T Instantiate<T> (T original, Transform parent) where T : Object
		{
			return (T)(Object)Clone ((GameObject)(Object)original, parent, "(Clone)").Wake ();
		}
		//copies the object with its children and components, fields and all, not yet woken
		private static GameObject Clone (GameObject original, Transform parent, string suffix)
		{
			GameObject copy = new GameObject (original.name + suffix, original.activeSelf);
			copy.tag = original.tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components.Where (c => !(c is Transform))) {
				Component n = copy.Add (c.GetType ());
				// values are copied as they stand, so a field pointing to an object inside the
				// original still points there; Unity's Instantiate points such references at the
				// matching objects of the copy.
				for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (n, f.GetValue (c));
			}
			foreach (Transform child in original.transform.children)
				Clone (child.gameObject, copy.transform, "");
			return copy;
		}

		//gone at the end of the frame
		public static void Destroy (Object obj) { Player.doomed.Add ((GameObject)obj); }
		/// <summary>
		/// takes only a GameObject, as does Destroy above, where Unity's also removes a single
		/// component.
		/// </summary>
		public static void DestroyImmediate (Object obj) { ((GameObject)obj).Remove (); }
		//no scene is ever loaded here: every object already stays
		public static void DontDestroyOnLoad (Object target) { }

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject (string name) : this (name, true) { }
		internal GameObject (string name, bool active)
		{
			this.name = name;
			activeSelf = active;
			transform = (Transform)Add (typeof (Transform));
			all.Add (this);
		}

		/// <summary>
		/// compares names only; Unity's Find also takes a path such as "Parent/Child".
		/// </summary>
		public static GameObject Find (string name) { return all.FirstOrDefault (g => g.name == name && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag (string tag) { return all.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy); }
		public bool CompareTag (string tag) { return this.tag == tag; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T AddComponent<T> () where T : Component
		{
			T c = (T)Add (typeof (T));
			if (activeInHierarchy)
				Enable (c);
			return c;
		}
		internal Component Add (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public void SetActive (bool value)
		{
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Propagate (!was);
		}
		internal GameObject Wake ()
		{
			if (activeInHierarchy)
				Propagate (true);
			return this;
		}
		//Awake the first time, then OnEnable or OnDisable, on this object and its active children
		private void Propagate (bool on)
		{
			foreach (Component c in components.ToArray ()) {
				if (destroyed || activeInHierarchy != on)
					return;
				if (on)
					Enable (c);
				else
					c.Receive ("OnDisable", null);
			}
			foreach (Transform child in transform.children.ToArray ())
				if (child.gameObject.activeSelf)
					child.gameObject.Propagate (on);
		}
		//Awake the first time, unless that destroys the object, then OnEnable
		private void Enable (Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				c.Receive ("Awake", null);
				if (destroyed)
					return;
			}
			c.Receive ("OnEnable", null);
		}
		internal void Remove ()
		{
			if (destroyed)
				return;
			foreach (Transform child in transform.children.ToArray ())
				child.gameObject.Remove ();
			if (activeInHierarchy)
				foreach (Component c in components.ToArray ())
					c.Receive ("OnDisable", null);
			destroyed = true;
			components.ForEach (c => c.destroyed = true);
			all.Remove (this);
			transform.parent = null;
		}

		//calls the method on each behaviour of the object, private ones too
		public void SendMessage (string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray ())
				received |= c.Receive (methodName, value);
			if (!received)
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public bool CompareTag (string tag) { return gameObject.CompareTag (tag); }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }

		//finds the overload that takes the value (or nothing), fills optional parameters with their defaults
		internal bool Receive (string methodName, object value)
		{
			int given = value == null ? 0 : 1;
			foreach (MethodInfo m in GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				ParameterInfo[] p = m.GetParameters ();
				if (m.Name != methodName || p.Length < given || p.Skip (given).Any (q => !q.IsOptional) || given == 1 && !p[0].ParameterType.IsInstanceOfType (value))
					continue;
				m.Invoke (this, p.Select ((q, i) => i < given ? value : q.DefaultValue).ToArray ());
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// no enabled flag here, unlike Unity's Behaviour, so a behaviour cannot be switched off on its
	/// own.
	/// </summary>
	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		//runs to its first yield at once
		public void StartCoroutine (string methodName)
		{
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Player.Resume (new Player.Routine { owner = this, name = methodName, body = (IEnumerator)m.Invoke (this, null) });
		}
		public void StopCoroutine (string methodName)
		{
			Player.routines.RemoveAll (r => r.owner == this && r.name == methodName && r.body != null);
		}
		public void Invoke (string methodName, float time)
		{
			Player.routines.Add (new Player.Routine { owner = this, name = methodName, due = Player.time + time });
		}
		public static void print (object message) { Debug.Log (message); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform> ();
		private Transform m_parent;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		//keeps its place in the world
		public Transform parent
		{
			get { return m_parent; }
			set {
				Vector3 p = position;
				if (m_parent != null)
					m_parent.children.Remove (this);
				m_parent = value;
				if (value != null)
					value.children.Add (this);
				position = p;
			}
		}
		public Vector3 position
		{
			// adds the parent's position only; Unity also applies the parent's rotation and scale.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public Vector3 forward
		{
			get {
				Quaternion q = rotation;
				return new Vector3 (2 * (q.x * q.z + q.w * q.y), 2 * (q.y * q.z - q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y));
			}
		}
		//turns to face the target: yaw about y, then pitch about x
		public void LookAt (Transform target)
		{
			Vector3 d = target.position - position;
			float yaw = MathF.Atan2 (d.x, d.z) / 2, pitch = MathF.Atan2 (-d.y, MathF.Sqrt (d.x * d.x + d.z * d.z)) / 2;
			rotation = new Quaternion (MathF.Cos (yaw) * MathF.Sin (pitch), MathF.Sin (yaw) * MathF.Cos (pitch), -MathF.Sin (yaw) * MathF.Sin (pitch), MathF.Cos (yaw) * MathF.Cos (pitch));
		}
	}
}
