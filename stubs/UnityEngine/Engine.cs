// Stand-in for the Unity engine's player loop. Not part of Unity's API: this is what the host
// program (examples/Host) drives. It keeps the scene's objects, sends the scripts their messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), runs coroutines, moves rigidbodies by
// their velocity, and changes scenes with the builders that the host registers. Fixed frames of
// 1/60 s make every run repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int kind; // 0: next frame, 1: seconds, 2: end of frame
			public int frame;
			public double resumeAt;
			public bool done;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<GameObject> destroyQueue = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static List<GameObject> loadedObjects;
		static int deferring;
		internal static string pendingScene;
		internal static double time, realtime;

		public static string sceneName { get; private set; } = "";
		internal static int frameCount { get; private set; }
		public static bool quitRequested { get; internal set; }

		/// <summary>The scene's objects, active or not, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>A GameObject outside the scene, as a prefab asset is: it gets no messages.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			TakeOutOfScene(go);
			return go;
		}

		/// <summary>Destroys every object and starts again from an empty world.</summary>
		public static void Reset(int seed)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList()) DestroyNow(g);
			destroyQueue.Clear();
			routines.Clear();
			loads.Clear();
			pendingScene = null;
			sceneName = "";
			frameCount = 0;
			time = realtime = 0;
			Time.timeScale = 1f;
			quitRequested = false;
			PlayerPrefs.values.Clear();
			Input.Reset();
			Random.InitState(seed);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			time += Time.deltaTime;
			realtime += FrameTime;

			// Unity moves bodies in FixedUpdate steps of their own length. Here each active
			// Rigidbody2D moves once a frame, by the scaled frame time, before any Update. No
			// FixedUpdate or LateUpdate message is ever sent.
			foreach (GameObject g in Active())
				foreach (Rigidbody2D body in g.GetComponents<Rigidbody2D>()) body.Simulate(Time.deltaTime);

			RunStarts();
			foreach (GameObject g in Active())
				foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
					if (mb.started && mb.enabled && !mb.isDestroyed && g.activeInHierarchy) Call(mb, "Update", null, 0);

			Resume(false);
			Resume(true);

			foreach (GameObject g in destroyQueue.ToList()) DestroyNow(g);
			destroyQueue.Clear();

			AsyncOperation op = loads.FirstOrDefault(o => o.allowSceneActivation);
			string next = pendingScene ?? (op != null ? op.sceneName : null);
			pendingScene = null;
			if (next != null) Load(next);
			Input.EndFrame();
		}

		static GameObject[] Active() { return objects.Where(g => g.activeInHierarchy).ToArray(); }

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (GameObject g in Active())
					foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
						if (!mb.started && mb.awoken && mb.enabled && !mb.isDestroyed && g.activeInHierarchy)
						{
							mb.started = true;
							any = true;
							Call(mb, "Start", null, 0);
						}
			}
		}

		static void Load(string name)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent is null && !g.keepOnLoad).ToList()) DestroyNow(g);
			loads.Clear();
			sceneName = name;
			Debug.Log("Scene loaded: " + name);

			loadedObjects = new List<GameObject>();
			deferring++;
			// A name with no registered builder throws KeyNotFoundException here, where Unity logs
			// an error for a scene missing from the build settings.
			scenes[name]();
			deferring--;
			List<GameObject> list = loadedObjects;
			loadedObjects = null;
			foreach (GameObject g in list)
				if (g.inScene && !g.isDestroyed && g.activeInHierarchy) Wake(g);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (loadedObjects != null) loadedObjects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.gameObject = go;
			go.components.Add(c);
		}

		internal static T AddComponent<T>(GameObject go, T c) where T : Component
		{
			Attach(go, c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.inScene && deferring == 0 && go.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, 0);
				if (mb.enabled && !mb.isDestroyed) Call(mb, "OnEnable", null, 0);
			}
			return c;
		}

		internal static void TakeOutOfScene(GameObject go)
		{
			foreach (GameObject g in Tree(go))
			{
				g.inScene = false;
				objects.Remove(g);
			}
		}

		static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.transform.children) list.AddRange(Tree(child.gameObject));
			return list;
		}

		static void Wake(GameObject go)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb.isDestroyed || !go.activeInHierarchy) continue;
				if (!mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake", null, 0);
				}
				if (mb.enabled) Call(mb, "OnEnable", null, 0);
			}
		}

		static void Sleep(GameObject go)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null, 0);
				StopCoroutines(mb);
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeFlag == value || go.isDestroyed) return;
			List<GameObject> tree = Tree(go);
			bool[] was = tree.Select(g => g.activeInHierarchy).ToArray();
			go.activeFlag = value;
			if (!go.inScene || deferring > 0) return;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now && !was[i]) Wake(tree[i]);
				else if (!now && was[i]) Sleep(tree[i]);
			}
		}

		internal static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (!destroyQueue.Contains(go)) destroyQueue.Add(go);
			}
			else if (obj is Component c && !c.isDestroyed)
			{
				// A destroyed component leaves its object at once and gets no OnDisable or
				// OnDestroy. Unity removes it after the current Update loop and sends both
				// messages to a script.
				c.gameObject.components.Remove(c);
				c.isDestroyed = true;
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.isDestroyed) return;
			List<GameObject> tree = Tree(go);
			foreach (GameObject g in tree)
				foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
				{
					if (mb.awoken && mb.enabled && g.activeInHierarchy) Call(mb, "OnDisable", null, 0);
					if (mb.awoken) Call(mb, "OnDestroy", null, 0);
				}
			if (!(go.transform.parent is null)) go.transform.parent.children.Remove(go.transform);
			foreach (GameObject g in tree)
			{
				g.isDestroyed = true;
				foreach (Component c in g.components)
				{
					c.isDestroyed = true;
					if (c is MonoBehaviour mb) StopCoroutines(mb);
				}
				objects.Remove(g);
			}
		}

		/// <summary>
		/// Clones a GameObject with its children and components. Engine components are copied
		/// whole; scripts are made anew (their own field initialisers run) and take the original's
		/// public fields. References into the original's hierarchy point into the clone's.
		/// </summary>
		internal static T Clone<T>(T original) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			deferring++;
			GameObject copy = CopyTree(src, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			deferring--;
			if (deferring == 0)
				foreach (GameObject g in Tree(copy))
					if (g.activeInHierarchy) Wake(g);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.activeFlag = src.activeFlag;
			map[src] = go;
			foreach (Component c in src.components)
			{
				Component copy = c is Transform ? go.transform : c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : c.Copy();
				if (c is Transform)
				{
					go.transform.localPosition = src.transform.localPosition;
					go.transform.localScale = src.transform.localScale;
					go.transform.eulerAngles = src.transform.eulerAngles;
				}
				else
				{
					copy.isDestroyed = false;
					Attach(go, copy);
				}
				map[c] = copy;
			}
			if (parent != null)
			{
				go.transform.parent = parent;
				go.transform.localPosition = src.transform.localPosition;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Transform) return;
			bool script = src is MonoBehaviour;
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Unity copies a script's serialized fields. Here a private field marked
					// SerializeField keeps its initialiser's value in the clone. A public field of
					// any type is copied as a reference, unless it points into the cloned
					// hierarchy or holds a Material or an array.
					if (script && !f.IsPublic || f.IsInitOnly) continue;
					object value = f.GetValue(src), copy = value;
					if (value is Object o && map.TryGetValue(o, out Object mapped)) copy = mapped;
					else if (value is Material material) copy = new Material(material);
					else if (value is Array array)
					{
						Array elements = (Array)array.Clone();
						for (int i = 0; i < elements.Length; i++)
							if (elements.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) elements.SetValue(m, i);
						copy = elements;
					}
					// Engine components were copied whole; only their references change.
					if (script || copy != value) f.SetValue(dst, copy);
				}
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
			methods[(type, name, argc)] = found;
			return found;
		}

		/// <summary>Calls a script's method by name; an exception is printed and the frame goes on.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg, int argc)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, argc);
			if (m == null) return false;
			try
			{
				// A message written as a coroutine (IEnumerator Start) runs as one.
				if (m.Invoke(mb, argc == 0 ? null : new[] { arg }) is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.ToString());
			}
			return true;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, bool requireReceiver = true)
		{
			// As in the engine, an inactive object gets no messages.
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				received |= hasValue && Call(mb, name, value, 1) || Call(mb, name, null, 0);
			if (!received && requireReceiver) Debug.Log("SendMessage " + name + " has no receiver on " + go.name + "!");
		}

		// ---- coroutines ----

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			if (!owner.gameObject.activeInHierarchy || !owner.gameObject.inScene)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return;
			}
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in routines)
				if (r.owner == (object)owner) r.done = true;
		}

		static void Advance(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					r.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				r.done = true;
				Debug.Log(e.ToString());
				return;
			}
			object current = r.body.Current;
			r.frame = frameCount;
			// Anything other than WaitForEndOfFrame or WaitForSeconds waits one frame here. That
			// includes a nested IEnumerator, which Unity would run to its end before resuming.
			r.kind = current is WaitForEndOfFrame ? 2 : current is WaitForSeconds ? 1 : 0;
			if (current is WaitForSeconds wait) r.resumeAt = time + wait.seconds - 1e-6;
		}

		// Null and WaitForSeconds resume after the Updates, from the next frame on; WaitForSeconds
		// counts scaled time. WaitForEndOfFrame resumes after them in the same frame.
		static void Resume(bool endOfFrame)
		{
			foreach (Routine r in routines.ToList())
			{
				if (r.done || (r.kind == 2) != endOfFrame) continue;
				if (!endOfFrame && (r.frame >= frameCount || r.kind == 1 && time < r.resumeAt)) continue;
				Advance(r);
			}
			routines.RemoveAll(r => r.done);
		}
	}
}
