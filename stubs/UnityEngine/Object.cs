// Stand-in for the engine: its object model (objects, game objects, components, behaviours,
// transforms), with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// A destroyed object compares equal to null, as the engine's objects do.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object other) {
			return other is Object o && this == o;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be passed; a component throws an InvalidCastException here,
			// where Unity copies the component's whole object and returns the copy's component.
			GameObject source = (GameObject)(Object)original;
			return (T)(Object)Engine.Clone(source, source.transform.position, source.transform.rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
		}

		/// <summary>
		/// The object goes at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.QueueDestroy(obj);
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject go in Engine.LiveObjects()) {
				if (go.activeInHierarchy) {
					T found = go.GetComponent<T>();
					if (found != null) {
						return found;
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool active = true;

		/// <summary>
		/// Any string is taken as a tag here; Unity throws when a tag is set that the project does
		/// not define.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Register(this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component {
			T component = Activator.CreateInstance<T>();
			Attach(component);
			Engine.Refresh(component as Behaviour);
			return component;
		}

		public T GetComponent<T>() where T : Object {
			foreach (Component component in components) {
				if (component is T found && !component.destroyed) {
					return found;
				}
			}
			return null;
		}

		public void SetActive(bool value) {
			if (active != value) {
				active = value;
				Engine.RefreshTree(this);
			}
		}

		public bool CompareTag(string otherTag) {
			return tag == otherTag;
		}

		/// <summary>
		/// Finds an active object by name.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.LiveObjects()) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects()) {
				if (go.tag == tag && go.activeInHierarchy) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Object {
			return gameObject.GetComponent<T>();
		}

		public bool CompareTag(string otherTag) {
			return gameObject.CompareTag(otherTag);
		}
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;
		internal bool awoken;
		internal bool isOn;
		internal bool started;

		/// <summary>
		/// A change sends OnEnable or OnDisable when the object is live.
		/// </summary>
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled != value) {
					isEnabled = value;
					Engine.Refresh(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) {
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke() {
			Engine.CancelInvokes(this);
		}

		/// <summary>
		/// Whatever the routine yields, it resumes on the next frame; Unity waits out
		/// WaitForSeconds and other yield instructions.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
	}

	public enum Space { World, Self }

	/// <summary>
	/// Keeps its world position; children follow when it moves.
	/// </summary>
	public sealed class Transform : Component, IEnumerable {
		Vector3 worldPosition;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Turning a transform leaves its children where they are, unlike Unity, where children
		/// follow the parent's rotation.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return worldPosition; }
			set {
				Vector3 delta = value - worldPosition;
				worldPosition = value;
				foreach (Transform child in children) {
					child.position = child.position + delta;
				}
			}
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				Engine.RefreshTree(gameObject);
			}
		}

		public void Translate(Vector3 translation) {
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void Rotate(Vector3 eulerAngles) {
			rotation = rotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}
}
