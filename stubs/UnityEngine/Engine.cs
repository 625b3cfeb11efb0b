// Stand-in for the Unity engine: the frame loop with the host's calls, and the static services.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	/// <summary>The host's side: runs the frames of the live objects as Unity's player does.</summary>
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string method;
			public float wake, repeat;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Object> doomed = new List<Object> ();
		internal static List<Routine> routines = new List<Routine> ();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();
		static int frame;

		/// <summary>One frame: Start where due, Update, the coroutines and invokes that are due, LateUpdate, then the destroyed objects leave.</summary>
		public static void Step (float deltaTime) {
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Each ("Start");
			Each ("Update");
			foreach (Routine r in routines.ToArray ()) {
				if (r.owner == null) routines.Remove (r);
				else if (r.frame < frame && r.wake <= Time.time) {
					if (r.routine == null) {
						for (; r.wake <= Time.time; r.wake += r.repeat) Call (r.owner, r.method);
					} else {
						routines.Remove (r);
						Resume (r);
					}
				}
			}
			Each ("LateUpdate");
			Flush ();
		}

		public static void Run (float seconds, float deltaTime = 1 / 30f) {
			for (int i = (int)Math.Round (seconds / deltaTime); i > 0; i--) Step (deltaTime);
		}

		/// <summary>Sends a message to every live object, as the engine sends OnApplicationFocus.</summary>
		public static void SendAll (string message, params object[] args) {
			foreach (GameObject g in objects.ToArray ())
				if (g.activeInHierarchy) Send (g, message, args);
		}

		/// <summary>Destroys every live object, with OnDestroy, and forgets the prefabs, routines and time, so that a scene starts anew.</summary>
		public static void Clear () {
			doomed.AddRange (objects);
			Flush ();
			routines.Clear ();
			Resources.prefabs.Clear ();
			Time.time = 0;
		}

		static void Each (string message) {
			foreach (GameObject g in objects.ToArray ())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray ())
						// Start once, before the first Update; Update and LateUpdate only after it.
						if (c is MonoBehaviour b && b.enabled && b.started == (message != "Start")) {
							b.started = true;
							Call (b, message);
						}
		}

		internal static void Resume (Routine r) {
			if (!r.routine.MoveNext ()) return;
			r.wake = Time.time + ((r.routine.Current as WaitForSeconds)?.seconds ?? 0);
			r.frame = frame;
			routines.Add (r);
		}

		internal static void Wake (GameObject g) {
			foreach (GameObject o in g.Tree ().ToArray ())
				if (o.activeInHierarchy)
					foreach (Component c in o.components.ToArray ())
						if (!c.awoken) {
							c.awoken = true;
							Call (c, "Awake");
						}
		}

		internal static void Send (GameObject g, string message, params object[] args) {
			foreach (Component c in g.components.ToArray ()) Call (c, message, args);
		}

		/// <summary>Finds a method by name and number of parameters, private ones too.</summary>
		internal static MethodInfo Find (Type type, string name, int count) {
			if (!methods.TryGetValue ((type, name, count), out MethodInfo m)) {
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == name && x.GetParameters ().Length == count);
				methods[(type, name, count)] = m;
			}
			return m;
		}

		internal static void Call (object target, string name, params object[] args) {
			Find (target.GetType (), name, args.Length)?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static void Flush () {
			while (doomed.Count > 0) {
				Object[] now = doomed.ToArray ();
				doomed.Clear ();
				foreach (Object o in now) Kill (o, true);
			}
			objects.RemoveAll (g => g.destroyed);
		}

		static void Kill (Object o, bool detach) {
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject g) {
				if (detach) g.transform.parent?.children.Remove (g.transform);
				foreach (Transform child in g.transform.children) Kill (child.gameObject, false);
				foreach (Component c in g.components.ToArray ()) Kill (c, false);
			} else {
				Component c = (Component)o;
				Call (c, "OnDestroy");
				if (detach) c.gameObject.components.Remove (c);
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public static class Input {
		/// <summary>Set by the host.</summary>
		public static Vector3 mousePosition;
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void Log (object message, Object context) { Console.WriteLine (message); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class RPCAttribute : Attribute { }
}
