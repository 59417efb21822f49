// Stand-in for the game engine (Unity 5): objects, components, transforms and MonoBehaviour messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum PrimitiveType { Plane, Sphere }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public string name;
		internal bool removed;
		internal virtual bool destroyed => removed;

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = a is null || a.destroyed, b_null = b is null || b.destroyed;
			return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		/// <summary>
		/// Destroy takes effect at once here, sending OnDestroy and detaching the component during
		/// the call, whereas Unity defers destruction to the end of the current frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject g) g.destroy();
			else if (o is Component c && !c.destroyed) {
				if (c is MonoBehaviour b) b.send_message("OnDestroy");
				c.removed = true;
				c.gameObject.components.Remove(c);
			}
		}
		public static void DestroyImmediate(Object o) => Destroy(o);
		public static T[] FindObjectsOfType<T>() => GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		public static T Instantiate<T>(T original) where T : Object => (T)(object)((original as GameObject) ?? ((Component)(object)original).gameObject).clone(null);

		public static void DontDestroyOnLoad(Object o)
		{
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> live = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keep, asset, active_self = true;
		public int layer;
		public Transform transform;

		public GameObject(string name = "New Game Object") : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			transform = AddComponent<Transform>();
			if (!asset) live.Add(this);
		}

		/// <summary>
		/// Only an exact name match is searched here; Unity's GameObject.Find also accepts a
		/// '/'-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<Renderer>();
			// A plane gets a flat BoxCollider of size (10, 0, 10) here, where Unity gives a plane
			// a MeshCollider, and neither primitive gets a MeshFilter.
			if (type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>().radius = 0.5f;
			else g.AddComponent<BoxCollider>().size = new Vector3(10, 0, 10);
			return g;
		}

		public bool activeInHierarchy => active_self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable and runs Awake on
		/// behaviours that become active for the first time.
		/// </summary>
		public void SetActive(bool value) => active_self = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			// Only Awake is sent on adding; Unity also sends OnEnable to an enabled behaviour at
			// this point.
			if (c is MonoBehaviour b && activeInHierarchy && !asset) b.awake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SendMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				found |= b.send_message(method, value);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + method + " has no receiver!");
		}

		internal void destroy()
		{
			if (removed) return;
			foreach (Transform child in transform) child.gameObject.destroy();
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) if (b.awoken) b.send_message("OnDestroy");
			removed = true;
			live.Remove(this);
			transform.parent?.children.Remove(transform);
		}

		// A copy with its children and components; each copied behaviour wakes as if added anew.
		internal GameObject clone(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.layer = layer;
			copy.active_self = active_self;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			if (parent != null) copy.transform.set_parent(parent, false);
			foreach (Component c in components.Where(c => !(c is Transform))) {
				Component d = c.copy();
				d.gameObject = copy;
				copy.components.Add(d);
			}
			foreach (Transform child in transform) child.gameObject.clone(copy.transform);
			if (parent == null)
				foreach (MonoBehaviour b in copy.all_behaviours()) if (b.gameObject.activeInHierarchy) b.awake();
			return copy;
		}

		internal IEnumerable<MonoBehaviour> all_behaviours() =>
			components.OfType<MonoBehaviour>().Concat(transform.children.SelectMany(t => t.gameObject.all_behaviours())).ToList();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal override bool destroyed => removed || gameObject.destroyed;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component copy()
		{
			Component c = (Component)MemberwiseClone();
			if (c is MonoBehaviour b) b.awoken = b.started = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();

		// Runs to the next yield; false once it has finished.
		internal bool step()
		{
			while (stack.Count > 0) {
				IEnumerator top = stack.Peek();
				try {
					if (!top.MoveNext()) { stack.Pop(); continue; }
				} catch (Exception e) {
					Debug.Log(e);
					return false;
				}
				if (top.Current is IEnumerator inner) stack.Push(inner);
				else return true;
			}
			return false;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal bool awoken, started;

		internal static MethodInfo find(Type type, string name, int arguments)
		{
			if (!methods.TryGetValue((type, name, arguments), out MethodInfo m)) {
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(i => i.Name == name && i.GetParameters().Length == arguments);
				methods[(type, name, arguments)] = m;
			}
			return m;
		}

		// Calls a message by name; an exception is logged and the frame goes on, as in the engine.
		internal bool send_message(string name, object value = null)
		{
			MethodInfo m = find(GetType(), name, 0);
			object[] arguments = null;
			if (value != null && find(GetType(), name, 1) is MethodInfo with_value) {
				m = with_value;
				arguments = new[] { value };
			}
			if (m == null) return false;
			try {
				if (m.Invoke(this, arguments) is IEnumerator e) StartCoroutine(e);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
			return true;
		}

		internal void awake()
		{
			awoken = true;
			send_message("Awake");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			if (c.step()) Engine.coroutines.Add(c);
			return c;
		}

		public Coroutine StartCoroutine(string method, object value) =>
			StartCoroutine((IEnumerator)find(GetType(), method, 1).Invoke(this, new[] { value }));
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parent_transform;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parent_transform; set => set_parent(value, true); }
		public void SetParent(Transform value) => set_parent(value, true);

		internal void set_parent(Transform value, bool keep_world)
		{
			Vector3 world_position = position;
			Quaternion world_rotation = rotation;
			parent_transform?.children.Remove(this);
			parent_transform = value;
			value?.children.Add(this);
			if (keep_world) {
				position = world_position;
				rotation = world_rotation;
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parent == null ? p : parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

		/// <summary>
		/// Only direct children are matched by exact name here; Unity's Transform.Find also walks a
		/// '/'-separated path.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		// Enumerates a copy, so children may be destroyed on the way.
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
