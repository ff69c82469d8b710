// Stand-in for the Unity engine: objects, game objects, components, behaviours and transforms, with a real scene list.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	public class Object
	{
		static int nextId = 1;
		int id = nextId++;
		string _name = "";
		internal bool destroyed;
		internal bool dontDestroy;
		public HideFlags hideFlags;

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Engine.ScheduleDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }
		/// <summary>
		/// allowAssets is ignored in this stub, so assets and scene objects are handled alike; in
		/// Unity, destroying an asset is refused unless allowAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowAssets) { DestroyImmediate(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (go != null) go.transform.root.gameObject.dontDestroy = true; else if (!IsNull(o)) o.dontDestroy = true;
		}
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.id = nextId++; o.destroyed = false; o.dontDestroy = false; return o; }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public Component GetComponent(string t) { return go.GetComponent(t); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component[] GetComponents(Type t) { return go.GetComponents(t); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string t) { return go.tag == t; }
		public void SendMessage(string m) { go.SendMessage(m); }
		public void SendMessage(string m, object v) { go.SendMessage(m, v); }
		public void SendMessage(string m, object v, SendMessageOptions o) { go.SendMessage(m, v, o); }
		public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
		public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { go.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { go.BroadcastMessage(m, v, o); }
		public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(m, v, o); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (go != null && go.active && !go.isPrefab && awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Engine.Invoke(this, methodName, value, true);
			return r is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)r, methodName) : null;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
		public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float rate) { Engine.ScheduleInvoke(this, methodName, time, rate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// This stub only constructs the object through Activator and sends no Awake or OnEnable,
		/// unlike Unity, whose CreateInstance calls both on the new ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool _active = true;
		/// <summary>
		/// Any string is taken as a tag in this stub, and CompareTag and FindGameObjectsWithTag
		/// simply compare strings; Unity instead reports an error for a tag that is not defined in
		/// its tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)AddComponentInternal(typeof(Transform));
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			transform = (Transform)AddComponentInternal(typeof(Transform));
			if (!prefab) Engine.Register(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				if (isPrefab) return;
				foreach (Component c in components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null) continue;
					if (value && !b.awoken) { b.awoken = true; Engine.Send(b, "Awake", null, false); }
					if (b.enabled) Engine.Send(b, value ? "OnEnable" : "OnDisable", null, false);
				}
				if (!value) Engine.StopCoroutinesOf(this);
			}
		}
		internal void SetActiveSilently(bool value) { _active = value; }
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		internal Component AddComponentInternal(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type t)
		{
			foreach (object a in t.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent r = (RequireComponent)a;
				foreach (Type req in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			}
			Component c = AddComponentInternal(t);
			if (!isPrefab) Engine.Awaken(c);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string t) { Type type = Engine.FindType(t); return type != null ? GetComponent(type) : null; }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { return components.FindAll(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }
		public Component GetComponentInChildren(Type t) { Component[] all = GetComponentsInChildren(t); return all.Length > 0 ? all[0] : null; }
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(t, includeInactive, list);
			return list.ToArray();
		}
		void Collect(Type t, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !active) return;
			list.AddRange(GetComponents(t));
			foreach (Transform child in transform.children) child.gameObject.Collect(t, includeInactive, list);
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c); }
		public bool CompareTag(string t) { return tag == t; }
		public void SendMessage(string m) { SendMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, object v) { SendMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, SendMessageOptions o) { SendMessage(m, null, o); }
		public void SendMessage(string m, object v, SendMessageOptions o)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Engine.Send(c, m, v, true);
			if (!received && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
		}
		public void BroadcastMessage(string m) { BroadcastMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, object v) { BroadcastMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o)
		{
			// The option o is ignored in this stub, so nothing is reported when no MonoBehaviour
			// answers; Unity logs an error in that case when RequireReceiver is given.
			foreach (MonoBehaviour c in GetComponentsInChildren(typeof(MonoBehaviour))) Engine.Send(c, m, v, true);
		}
		public void SendMessageUpwards(string m, object v, SendMessageOptions o)
		{
			// Each object on the way up is sent DontRequireReceiver, so the caller's option o
			// never takes effect in this stub; Unity logs an error when RequireReceiver is given
			// and no object in the chain has the method.
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(m, v, SendMessageOptions.DontRequireReceiver);
		}
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.Scene()) if (g.active && (g.name == name || g.transform.Path() == name.TrimStart('/'))) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { GameObject[] all = FindGameObjectsWithTag(tag); return all.Length > 0 ? all[0] : null; }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Scene().FindAll(g => g.active && g.tag == tag).ToArray(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				SetParentKeepLocal(value);
				position = p; rotation = r;
			}
		}
		internal void SetParentKeepLocal(Transform value)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = value;
			if (_parent != null) _parent.children.Add(this);
		}
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }
		internal string Path() { return _parent == null ? name : _parent.Path() + "/" + name; }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Matrix4x4 localToWorldMatrix { get { Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale); return _parent == null ? m : _parent.localToWorldMatrix * m; } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space s) { position += s == Space.World ? t : TransformDirection(t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space s)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (s == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space s) { Rotate(new Vector3(x, y, z), s); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space s)
		{
			if (s == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 up) { LookAt(target.position, up); }
		public void LookAt(Vector3 p) { LookAt(p, Vector3.up); }
		public void LookAt(Vector3 p, Vector3 up) { if ((p - position).sqrMagnitude > 0f) rotation = Quaternion.LookRotation(p - position, up); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }
}
