// Stand-in for the Unity player, not Unity's code: the scene, the frame loop with its simulated clock,
// coroutines and trigger physics, which the start (example/) drives.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Player {

		public static readonly float step = 1 / 60f;
		public static bool quit;
		public static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		public static List<Transform> roots = new List<Transform>();
		internal static string loadedScene, nextScene;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static double clock, scaledClock;

		public static void Boot(string scene) {
			clock = scaledClock = 0;
			Time.timeScale = 1;
			quit = false;
			TouchScreenKeyboard.current = null;
			Load(scene);
		}

		static void Load(string scene) {
			foreach (Transform root in roots.ToArray()) {
				Object.Destroy(root.gameObject);
			}
			coroutines.Clear();
			touching.Clear();
			loadedScene = scene;
			nextScene = null;
			scenes[scene]();
		}

		/// <summary>
		/// Every frame lasts a fixed Player.step of simulated time, not Unity's measured real time,
		/// so deltaTime and realtimeSinceStartup ignore the machine's speed.
		/// </summary>
		public static void Frame() {
			Time.frameCount++;
			clock += step;
			Time.unscaledDeltaTime = step;
			Time.deltaTime = Time.smoothDeltaTime = step * Time.timeScale;
			scaledClock += Time.deltaTime;
			Time.realtimeSinceStartup = (float)clock;
			Time.time = (float)scaledClock;

			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			List<Collider> colliders = new List<Collider>();
			foreach (Transform root in roots.ToArray()) {
				Collect(root, scripts, colliders);
			}
			// Awake is deferred to the next Frame, while Unity calls it when the component is
			// added to an active object.
			foreach (MonoBehaviour script in scripts) {
				if (!script.awoken) {
					script.awoken = true;
					Call(script, "Awake");
				}
			}
			foreach (MonoBehaviour script in scripts) {
				if (!script.started && script.enabled) {
					script.started = true;
					Call(script, "Start");
				}
			}
			Physics(colliders);
			foreach (MonoBehaviour script in scripts) {
				if (script && script.started && script.enabled && script.gameObject.activeInHierarchy) {
					Call(script, "Update");
				}
			}
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				coroutine.Step();
			}

			Input.keyDown = null;
			Input.mouseDown = Input.mouseUp = false;
			if (nextScene != null) {
				Load(nextScene);
			}
		}

		static void Collect(Transform transform, List<MonoBehaviour> scripts, List<Collider> colliders) {
			if (!transform.gameObject.activeSelf) {
				return;
			}
			foreach (Component component in transform.gameObject.components) {
				if (component is MonoBehaviour) {
					scripts.Add((MonoBehaviour)component);
				} else if (component is Collider && ((Collider)component).enabled) {
					colliders.Add((Collider)component);
				}
			}
			foreach (Transform child in transform.children) {
				Collect(child, scripts, colliders);
			}
		}

		// OnTriggerEnter goes to the scripts on both objects when two colliders start to overlap.
		static void Physics(List<Collider> colliders) {
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int a = 0; a < colliders.Count; a++) {
				for (int b = a + 1; b < colliders.Count; b++) {
					// Any two enabled colliders count, with none of the Rigidbody or isTrigger
					// settings Unity needs, and no OnTriggerStay or OnTriggerExit is sent.
					if (colliders[a].Overlaps(colliders[b])) {
						now.Add((colliders[a], colliders[b]));
						if (!touching.Contains((colliders[a], colliders[b]))) {
							Trigger(colliders[a], colliders[b]);
							Trigger(colliders[b], colliders[a]);
						}
					}
				}
			}
			touching = now;
		}

		static void Trigger(Collider own, Collider other) {
			foreach (Component component in own.gameObject.components.ToArray()) {
				if (component is MonoBehaviour) {
					Call(component, "OnTriggerEnter", other);
				}
			}
		}

		// The scripts' messages are their private methods, found by name as Unity does; an error is logged and the frame goes on.
		static void Call(object target, string method, params object[] args) {
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				info?.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine coroutine = new Coroutine(owner, routine);
			coroutine.Step();
			if (!coroutine.done) {
				coroutines.Add(coroutine);
			}
			return coroutine;
		}
	}

	public class Coroutine {

		MonoBehaviour owner;
		IEnumerator routine;
		internal bool done;
		int frame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		// A coroutine goes on at most once a frame, once what it yielded is over, and ends with its object.
		internal void Step() {
			Coroutine coroutine = routine.Current as Coroutine;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// Unlike Unity, deactivating the owner's object does not stop its coroutines; only
			// destroying the owner ends them.
			if (owner && (frame == Time.frameCount || (coroutine != null && !coroutine.done) || (wait != null && Player.scaledClock < wait.until))) {
				return;
			}
			frame = Time.frameCount;
			try {
				if (owner && routine.MoveNext()) {
					return;
				}
			} catch (System.Exception e) {
				Debug.Log(e);
			}
			done = true;
			Player.coroutines.Remove(this);
		}
	}

	// Counts scaled time from when it is made, which is when it is yielded.
	public class WaitForSeconds {

		internal double until;

		public WaitForSeconds(float seconds) {
			until = Player.scaledClock + seconds;
		}
	}
}
