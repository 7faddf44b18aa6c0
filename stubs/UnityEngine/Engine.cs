// Stand-in for the engine: the host's side of it. The host builds the scene in code, loads it and
// advances it a frame at a time; this class sends the scripts their messages, copies prefabs,
// runs Invokes and coroutines, and destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float FrameTime = 1f / 60f;

		class Invocation {
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static List<Action> nextFrame = new List<Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool loaded;
		static double fixedTime;

		/// <summary>
		/// The last exception that a script threw; the engine logs it and goes on, as the real one does.
		/// </summary>
		public static Exception LastException { get; private set; }

		/// <summary>
		/// Drops the whole scene: every object in it is destroyed, so cached references compare equal to null.
		/// </summary>
		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component component in go.components) {
					component.destroyed = true;
				}
			}
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			nextFrame.Clear();
			loaded = false;
			fixedTime = 0;
			LastException = null;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Application.Reset();
			Debug.isDebugBuild = true;
			AudioSource.played.Clear();
			Physics2D.Reset();
			Social.Active = null;
		}

		/// <summary>
		/// Turns an object made by the host into a prefab: it gets no messages and no search finds it.
		/// </summary>
		public static GameObject Prefab(GameObject go) {
			go.isPrefab = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) {
				Prefab(child.gameObject);
			}
			return go;
		}

		/// <summary>
		/// Runs every Awake and OnEnable of the objects made so far, then every Start.
		/// </summary>
		public static void LoadScene() {
			loaded = true;
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component component in go.components.ToArray()) {
					Refresh(component as Behaviour);
				}
			}
			StartPass();
		}

		/// <summary>
		/// Advances one frame of 1/60 s.
		/// </summary>
		public static void Step() {
			List<Action> due = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action action in due) {
				Guard(action);
			}
			StartPass();
			double scaled = FrameTime * Time.timeScale;
			double frameEnd = Time.now + scaled;
			// The fixed steps catch up with the frame's time, so fixed time never runs ahead of it.
			while (fixedTime + Time.fixedDeltaTime <= frameEnd + 1e-6) {
				fixedTime += Time.fixedDeltaTime;
				Time.now = fixedTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Time.now = frameEnd;
			Time.frameDelta = (float)scaled;
			StartPass();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("OnGUI");
			GUI.Reset();
			FlushDestroys();
			Input.EndFrame();
		}

		/// <summary>
		/// Runs frames for that many seconds, or until the game quits.
		/// </summary>
		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !Application.quitRequested; i++) {
				Step();
			}
		}

		/// <summary>
		/// Sends OnApplicationPause or OnApplicationFocus to every live script.
		/// </summary>
		public static void SendToAll(string message, bool value) {
			foreach (Behaviour behaviour in behaviours.ToArray()) {
				if (behaviour.isOn) {
					Send(behaviour, message, value);
				}
			}
		}

		/// <summary>
		/// For stand-ins that answer on a later frame, as a remote service does.
		/// </summary>
		internal static void NextFrame(Action action) {
			nextFrame.Add(action);
		}

		internal static void Register(GameObject go) {
			objects.Add(go);
		}

		internal static List<GameObject> LiveObjects() {
			return objects;
		}

		static bool IsLive(Behaviour b) {
			return loaded && !b.destroyed && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy;
		}

		internal static void Refresh(Behaviour b) {
			if (b == null || !IsLive(b)) {
				if (b != null && b.isOn) {
					b.isOn = false;
					Send(b, "OnDisable");
				}
				return;
			}
			if (!b.awoken) {
				b.awoken = true;
				behaviours.Add(b);
				Send(b, "Awake");
			}
			bool on = IsLive(b) && b.isEnabled;
			if (on != b.isOn) {
				b.isOn = on;
				Send(b, on ? "OnEnable" : "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject go) {
			foreach (Component component in go.components.ToArray()) {
				Refresh(component as Behaviour);
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				RefreshTree(child.gameObject);
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argCount) {
			if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) {
				return found;
			}
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					int count = m.GetParameters().Length;
					if (m.Name == name && (count == argCount || count == 0)) {
						found = m;
						if (count == argCount) {
							break;
						}
					}
				}
			}
			methods[(type, name, argCount)] = found;
			return found;
		}

		/// <summary>
		/// Calls a message method by name, public or not, also when a base class declares it.
		/// </summary>
		internal static void Send(Behaviour b, string message, params object[] args) {
			MethodInfo m = FindMethod(b.GetType(), message, args.Length);
			if (m != null) {
				Guard(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : args));
			}
		}

		static void Guard(Action action) {
			try {
				action();
			} catch (Exception e) {
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				LastException = inner;
				Console.Error.WriteLine(inner);
			}
		}

		static void Broadcast(string message) {
			foreach (Behaviour b in behaviours.ToArray()) {
				if (b.isOn && b.started) {
					Send(b, message);
				}
			}
		}

		static void StartPass() {
			bool any = true;
			while (any) {
				any = false;
				foreach (Behaviour b in behaviours.ToArray()) {
					if (b.isOn && !b.started) {
						b.started = true;
						any = true;
						Send(b, "Start");
					}
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay) {
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.now + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner) {
			invokes.RemoveAll(i => i.owner == (object)owner);
		}

		static void RunInvokes() {
			List<Invocation> due = invokes.FindAll(i => i.due <= Time.now);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Invocation invocation in due) {
				if (invokes.Remove(invocation) && !invocation.owner.destroyed) {
					Send(invocation.owner, invocation.method);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			bool more = false;
			Guard(() => more = routine.MoveNext());
			if (more) {
				coroutines.Add(coroutine);
			}
			return coroutine;
		}

		static void RunCoroutines() {
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				bool more = false;
				if (!coroutine.owner.destroyed && coroutine.owner.gameObject.activeInHierarchy) {
					Guard(() => more = coroutine.routine.MoveNext());
				}
				if (!more) {
					coroutines.Remove(coroutine);
				}
			}
		}

		internal static void QueueDestroy(Object obj) {
			destroyQueue.Add(obj);
		}

		static void FlushDestroys() {
			foreach (Object obj in destroyQueue.ToArray()) {
				if (obj is GameObject go && !go.destroyed) {
					DestroyTree(go);
					if (go.transform.parent != null) {
						go.transform.parent.children.Remove(go.transform);
					}
				} else if (obj is Component component && !component.destroyed) {
					DestroyComponent(component);
					component.gameObject.components.Remove(component);
				}
			}
			destroyQueue.Clear();
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyTree(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray()) {
				DestroyTree(child.gameObject);
			}
			foreach (Component component in go.components.ToArray()) {
				DestroyComponent(component);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component component) {
			if (component is Behaviour b && b.isOn) {
				b.isOn = false;
				Send(b, "OnDisable");
			}
			component.destroyed = true;
		}

		/// <summary>
		/// Copies a prefab deep. References inside the copy point at the copy's own parts; others stay.
		/// </summary>
		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component from && !(from is Transform)) {
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			root.name = source.name + "(Clone)";
			root.transform.rotation = rotation;
			root.transform.position = position;
			RefreshTree(root);
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			if (!source.activeSelf) {
				copy.SetActive(false);
			}
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.parent = parent;
			foreach (Component component in source.components) {
				if (!(component is Transform)) {
					Component made = (Component)Activator.CreateInstance(component.GetType(), true);
					copy.Attach(made);
					map[component] = made;
				}
			}
			foreach (Transform child in source.transform.children) {
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		/// <summary>
		/// Copies what the engine would keep of a component: public and [SerializeField] fields.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour behaviour) {
				((Behaviour)to).isEnabled = behaviour.isEnabled;
			}
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsInitOnly || !IsSerializable(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool IsSerializable(Type t) {
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object obj) {
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			}
			if (value is Array array) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
