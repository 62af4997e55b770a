// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object counts as null, as in Unity.
		public static implicit operator bool (Object o) {
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b) {
			bool aNull = !a;
			bool bNull = !b;
			return aNull || bNull ? aNull == bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// Destroys at once, unlike Unity, which waits until the end of the frame.
		/// </summary>
		public static void Destroy (Object o) {
			if (!o) {
				return;
			}
			o.destroyed = true;
			if (o is GameObject) {
				foreach (Component c in ((GameObject)o).components) {
					c.destroyed = true;
				}
				EngineLoop.objects.Remove ((GameObject)o);
			} else {
				((Component)o).gameObject.components.Remove ((Component)o);
			}
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component> ();
		private bool active = true;

		public GameObject (string name = "New Game Object") {
			this.name = name;
			AddComponent<Transform> ();
			EngineLoop.objects.Add (this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public Transform transform {
			get { return GetComponent<Transform> (); }
		}

		/// <summary>
		/// Activating sends no OnEnable here, unlike Unity, which does.
		/// </summary>
		public void SetActive (bool value) {
			if (active == value) {
				return;
			}
			active = value;
			if (!value) {
				Send ("OnDisable", null, false);
			}
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			c.name = name;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public void SendMessage (string methodName) {
			Send (methodName, null, true);
		}

		public void SendMessage (string methodName, object value) {
			Send (methodName, new object[] { value }, true);
		}

		// Calls the method of that name, public or private, on each component; messages don't reach an
		// inactive object.
		internal void Send (string methodName, object[] args, bool requireReceiver) {
			if (!active) {
				return;
			}
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				MethodInfo m = EngineLoop.FindMethod (c.GetType (), methodName, args);
				if (m != null) {
					received = true;
					Invoke (c, m, m.GetParameters ().Length == 0 ? null : args);
				}
			}
			if (!received && requireReceiver) {
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal static object Invoke (Component c, MethodInfo m, object[] args) {
			try {
				return m.Invoke (c, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				return null;
			}
		}

		public static GameObject Find (string name) {
			return EngineLoop.objects.Find (go => go.active && go.name == name);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return EngineLoop.objects.Find (go => go.active && go.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool awoken;
		internal bool started;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine (IEnumerator routine) {
			EngineLoop.StartCoroutine (this, routine);
		}
	}

	// No hierarchy: position is localPosition.
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		public Vector3 position {
			get { return localPosition; }
		}
	}
}
