// Stand-in for the Unity engine, not Unity's code: objects, components and the transform hierarchy,
// with the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {

		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object counts as false.
		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		public static GameObject Instantiate(GameObject original) {
			return Copy(original, null);
		}

		static GameObject Copy(GameObject original, Transform parent) {
			// The copy keeps the original's name, while Unity's Instantiate appends "(Clone)".
			GameObject copy = (GameObject)original.MemberwiseClone();
			copy.components = new List<Component>();
			foreach (Component component in original.components) {
				copy.AddComponent((Component)component.MemberwiseClone());
			}
			copy.transform.parentTransform = parent;
			copy.transform.children = new List<Transform>();
			Transform.Siblings(parent).Add(copy.transform);
			foreach (Transform child in original.transform.children) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		public static void Destroy(Object target) {
			GameObject gameObject = (GameObject)target;
			// Takes effect at once here, while Unity destroys at the end of the frame; the cast
			// also allows only a GameObject, where Unity accepts components too.
			Transform.Siblings(gameObject.transform.parent).Remove(gameObject.transform);
			gameObject.MarkDestroyed();
		}
	}

	public class GameObject : Object {

		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name, params System.Type[] components) {
			this.name = name;
			AddComponent(System.Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Player.roots.Add(transform);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			// Only the flag changes here, while Unity also calls OnEnable or OnDisable on the
			// object's scripts.
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component {
			return components.Find(c => c is T) as T;
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(new T());
		}

		internal Component AddComponent(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal void MarkDestroyed() {
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			transform.children.ForEach(c => c.gameObject.MarkDestroyed());
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Player.StartCoroutine(this, routine);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	// Positions add up along the parents; rotation and scale do not move children here.
	public class Transform : Component {

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				Siblings(parentTransform).Remove(this);
				parentTransform = value;
				Siblings(value).Add(this);
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform FindChild(string childName) {
			return children.Find(c => c.gameObject.name == childName);
		}

		internal static List<Transform> Siblings(Transform parent) {
			return parent == null ? Player.roots : parent.children;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}
}
