// Stand-in for the Unity engine: its objects and components, headless and plain.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
#pragma warning disable 660, 661
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		/// <summary>As in Unity, a destroyed object equals null.</summary>
		public static bool operator == (Object a, Object b) { return Dead (a) ? Dead (b) : ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		static bool Dead (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		/// <summary>Waits for the end of the frame.</summary>
		public static void Destroy (Object obj) {
			if (obj != null) Engine.doomed.Add (obj);
		}

		/// <summary>
		/// The body is empty here, whereas Unity keeps the target alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) { }

		/// <summary>Clones a GameObject with its children and components; fields that referred inside the original point at the clone's own parts. The clone is live and active.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object> ();
			// The cast means only a GameObject can be cloned here; Unity also takes a component,
			// clones its whole object and returns the matching component of the copy.
			GameObject copy = ((GameObject)original).Copy (map);
			foreach (Object o in map.Values)
				for (Type t = o.GetType (); t != typeof (object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (o) is Object v && map.TryGetValue (v, out Object n)) f.SetValue (o, n);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Forces the clone active, unlike Unity, where the clone of an inactive original stays
			// inactive.
			copy.SetActive (true);
			return copy;
		}

		internal Object Clone () { return (Object)MemberwiseClone (); }
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool asset;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			components.Add (new Transform { gameObject = this });
			Engine.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		internal bool activeInHierarchy { get { return activeSelf && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			activeSelf = value;
			Engine.Wake (this);
		}

		public T AddComponent<T> () where T : Component, new () {
			T c = new T { gameObject = this };
			components.Add (c);
			Engine.Wake (this);
			return c;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		/// <summary>
		/// An unknown tag just yields an empty array here, unlike Unity, which throws for a tag
		/// that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.objects.Where (g => g.tag == tag && g.activeInHierarchy).ToArray (); }

		public void SendMessage (string methodName, object value) { Engine.Send (this, methodName, value); }

		internal IEnumerable<GameObject> Tree () { return transform.children.SelectMany (c => c.gameObject.Tree ()).Prepend (this); }

		internal GameObject Copy (Dictionary<Object, Object> map) {
			GameObject c = (GameObject)Clone ();
			map[this] = c;
			c.asset = false;
			c.components = components.Select (k => (Component)(map[k] = k.Copy (c))).ToList ();
			c.transform.children = transform.children.Select (t => t.gameObject.Copy (map).transform).ToList ();
			Engine.objects.Add (c);
			return c;
		}
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> () { return gameObject.Tree ().Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray (); }

		internal Component Copy (GameObject owner) {
			Component c = (Component)Clone ();
			c.gameObject = owner;
			c.awoken = c.started = false;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine (IEnumerator routine) { Engine.Resume (new Engine.Routine { owner = this, routine = routine }); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.routines.Add (new Engine.Routine { owner = this, method = methodName, wake = Time.time + time, repeat = repeatRate });
		}

		/// <summary>Cancels every invoke of this behaviour; its coroutines go on.</summary>
		public void CancelInvoke () { Engine.routines.RemoveAll (r => r.owner == this && r.method != null); }
	}

	/// <summary>World position is the parent's position plus the local one; a parent's rotation and scale are left out.</summary>
	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Keeps the world position.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}

		public Transform GetChild (int index) { return children[index]; }
		public void Rotate (Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis (angle, axis); }
		public IEnumerator GetEnumerator () { return children.GetEnumerator (); }
	}

	/// <summary>Orthographic only.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main { get { return Engine.objects.FirstOrDefault (g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera> (); } }

		public Vector3 ScreenToWorldPoint (Vector3 position) {
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 eye = transform.position;
			return new Vector3 (eye.x + (position.x - Screen.width / 2f) * unit, eye.y + (position.y - Screen.height / 2f) * unit, eye.z + position.z);
		}
	}

	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D {
		/// <summary>Times the object's localScale.x.</summary>
		public float radius = 0.5f;
	}

	public static class Physics2D {
		/// <summary>The enabled circles on live, active objects that touch the given one.</summary>
		public static Collider2D[] OverlapCircleAll (Vector2 point, float radius) {
			return Engine.objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<CircleCollider2D> ())
				.Where (c => c.enabled && ((Vector2)c.transform.position - point).magnitude <= radius + c.radius * c.transform.localScale.x).ToArray ();
		}
	}

	public static class Resources {
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();

		public static Object Load (string path) { return prefabs.GetValueOrDefault (path); }

		/// <summary>The host's call: takes the object and its children out of the scene as a prefab that Load finds by its name.</summary>
		public static void Add (GameObject prefab) {
			foreach (GameObject g in prefab.Tree ()) {
				g.asset = true;
				Engine.objects.Remove (g);
			}
			prefabs[prefab.name] = prefab;
		}
	}
}
