// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). It is not the engine: it keeps the scene's objects so that the game's
// scripts run as the engine would run them, and draws nothing. Written from the scripts' calls and
// Unity's documented behaviour.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool isDestroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object equals null and is false as a bool, as in the engine.
		static bool IsNull(Object o) { return o is null || o.isDestroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			// Unity keeps only root objects and warns when given a child; here the child's root is
			// kept instead.
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, inScene = true, keepOnLoad;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Engine.Attach(this, transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T AddComponent<T>() where T : Component, new() { return Engine.AddComponent(this, new T()); }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options == SendMessageOptions.RequireReceiver);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, where Unity throws.
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		// Engine components are copied whole by Instantiate; scripts are made anew (see Engine.Clone).
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Changing enabled sends no OnEnable or OnDisable here, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// A parent's rotation and scale are ignored: the world position is the parent's
			// position plus localPosition, where Unity applies both.
			get { return _parent is null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent is null ? value : value - _parent.position; }
		}

		// Setting the parent keeps the world position; a child of a prefab leaves the scene.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				if (!(_parent is null)) _parent.children.Remove(this);
				_parent = value;
				if (!(value is null))
				{
					value.children.Add(this);
					if (!value.gameObject.inScene) Engine.TakeOutOfScene(gameObject);
				}
				position = world;
			}
		}

		public Transform root { get { return _parent is null ? this : _parent.root; } }

		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
