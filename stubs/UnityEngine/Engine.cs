// Stand-in for the Unity engine: the runtime behind the scene list, messages by reflection, coroutines,
// Invoke, Destroy, Instantiate and the frame loop that the host (stubs/Player) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner; internal string methodName; internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done; internal object waitFor; internal float waitUntil; internal int waitFrame;
	}

	/// <summary>The runtime the host drives: one Frame() a frame, level loading through LevelLoader.</summary>
	public static class Engine
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		class Invocation { public MonoBehaviour target; public string method; public float time, rate; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		/// <summary>The host's level loader: builds the named level's start objects.</summary>
		public static Action<int, string> LevelLoader;
		public static List<string> Levels = new List<string>();
		public static bool QuitRequested;
		internal static int pendingLevel = -1;
		internal static int loadedLevel;
		public static event Action PerFrame;

		internal static void Register(GameObject g) { scene.Add(g); }
		public static List<GameObject> Scene() { scene.RemoveAll(g => g.destroyed); return scene; }

		static bool gameLoaded;
		public static Type FindType(string name)
		{
			// the game's scripts are one assembly, "Game"
			if (!gameLoaded) { gameLoaded = true; try { Assembly.Load("Game"); } catch (System.IO.IOException) { } }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null) return t;
			}
			return null;
		}

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message on a component: the method with the argument, else without; returns whether it exists.</summary>
		internal static bool Send(Component c, string name, object arg, bool withArg)
		{
			if (c.destroyed) return false;
			MethodInfo m = (withArg ? FindMethod(c.GetType(), name, 1) : null) ?? FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			object[] args = new object[0];
			if (m.GetParameters().Length == 1)
			{
				ParameterInfo p = m.GetParameters()[0];
				args = new object[] { arg };
				if (arg == null && p.ParameterType.IsValueType) args[0] = Activator.CreateInstance(p.ParameterType);
				else if (arg != null && !p.ParameterType.IsInstanceOfType(arg))
				{
					if (p.ParameterType.IsArray && p.ParameterType.GetElementType() == typeof(object)) args[0] = new object[] { arg };
					else try { args[0] = Convert.ChangeType(arg, p.ParameterType); } catch { return false; }
				}
			}
			object r = Call(c, m, args);
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			return true;
		}
		internal static object Invoke(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = (withArg && arg != null ? FindMethod(c.GetType(), name, 1) : null) ?? FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
			if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { arg };
			if (args.Length == 1 && m.GetParameters()[0].ParameterType.IsArray && !(arg is Array)) args[0] = new object[] { arg };
			return Call(c, m, args);
		}
		static object Call(Component c, MethodInfo m, object[] args)
		{
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { ReportException(e.InnerException); return null; }
		}
		public static Action<Exception> ExceptionHandler = e => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(3)));
		internal static void ReportException(Exception e) { ExceptionHandler(e); }

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.awoken || !c.gameObject.active) return;
			b.awoken = true;
			Send(b, "Awake", null, false);
			if (b.enabled && !b.destroyed) Send(b, "OnEnable", null, false);
		}

		// ---------- coroutines and Invoke ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			while (true)
			{
				if (co.done) return;
				if (co.owner.destroyed) { co.done = true; return; }
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { ReportException(ex); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = e.Current;
				co.waitFor = null;
				co.waitFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) { co.waitUntil = Time.time + ((WaitForSeconds)y).seconds; co.waitFor = y; }
				else if (y is Coroutine || y is WWW) co.waitFor = y;
				else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				return;
			}
		}
		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.waitFrame) return false;
			if (co.waitFor is WaitForSeconds) return Time.time >= co.waitUntil;
			if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
			if (co.waitFor is WWW) return ((WWW)co.waitFor).isDone;
			return true;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner && (name == null || co.methodName == name)) co.done = true;
		}
		internal static void StopCoroutinesOf(GameObject g)
		{
			foreach (Coroutine co in coroutines) if (co.owner.go == g) co.done = true;
		}
		internal static void ScheduleInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method) { invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour target, string method) { return invokes.Exists(i => i.target == (object)target && (method == null || i.method == method)); }

		// ---------- destroy ----------
		internal static void ScheduleDestroy(Object o, float t) { destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				if (g.transform.parent != null) g.transform.SetParentKeepLocal(null);
				g.transform.destroyed = true;
				g.destroyed = true;
				return;
			}
			Component comp = o as Component;
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			if (comp != null)
			{
				Behaviour b = comp as Behaviour;
				if (b != null && b.awoken && comp.gameObject.active && !comp.gameObject.isPrefab)
				{
					if (b.enabled) Send(b, "OnDisable", null, false);
					Send(b, "OnDestroy", null, false);
				}
				comp.gameObject.components.Remove(comp);
				if (comp is MonoBehaviour) { StopCoroutines((MonoBehaviour)comp, null); CancelInvoke((MonoBehaviour)comp, null); }
			}
			o.destroyed = true;
		}

		// ---------- find ----------
		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			if (typeof(Component).IsAssignableFrom(type))
			{
				foreach (GameObject g in Scene().ToArray())
					if (g.active) foreach (Component c in g.components) if (!c.destroyed && type.IsAssignableFrom(c.GetType())) result.Add(c);
			}
			else if (type == typeof(GameObject) || type == typeof(Object))
				foreach (GameObject g in Scene().ToArray()) if (g.active) result.Add(g);
			return result.ToArray();
		}

		// ---------- instantiate ----------
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			clone.transform.SetParentKeepLocal(null); // a copy of a child object is a root object
			if (position.HasValue) clone.transform.localPosition = position.Value;
			if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
			AwakenTree(clone);
			return original is GameObject ? (Object)clone : (Object)map[original];
		}
		internal static void AwakenTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Awaken(c);
			foreach (Transform child in g.transform.children.ToArray()) AwakenTree(child.gameObject);
		}
		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(source.name, false);
			g.tag = source.tag; g.layer = source.layer; g.hideFlags = source.hideFlags;
			g.SetActiveSilently(source.active);
			map[source] = g; map[source.transform] = g.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) { Component n = g.AddComponentInternal(c.GetType()); ((Object)n).hideFlags = c.hideFlags; map[c] = n; }
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, map).transform.SetParentKeepLocal(g.transform);
			return g;
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}
		internal static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine) { if (f.Name != "go" && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map, depth, true)); }
					else if (Serialized(f)) f.SetValue(to, Remap(f.GetValue(from), map, depth, false));
				}
			}
		}
		static object Remap(object v, Dictionary<object, object> map, int depth, bool shallow)
		{
			// A null stays null in the clone here, while Unity's serializer keeps no null for a
			// field of a Serializable class type and gives the clone a new instance.
			if (v == null) return null;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object || shallow || depth > 7) return v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1, false), i);
				return n;
			}
			if (v is IList && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) n.Add(Remap(o, map, depth + 1, false));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			// A reference of a class type that is not marked Serializable is handed to the clone
			// as the same shared object in this stub, while Unity does not serialize such a field,
			// so its clone keeps the field's default.
			return v;
		}

		// ---------- levels ----------
		internal static void RequestLevel(int index) { pendingLevel = index; }
		/// <summary>Loads a level at once: destroys what is not kept, lets the host build it, sends OnLevelWasLoaded.</summary>
		public static void LoadLevelNow(int index)
		{
			pendingLevel = -1;
			foreach (GameObject g in Scene().ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.dontDestroy) DestroyNow(g);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			loadedLevel = index;
			LevelLoader(index, Levels[index]);
			foreach (GameObject g in Scene().ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && g.active) Send(c, "OnLevelWasLoaded", index, true);
		}

		/// <summary>Host and tests: destroys every object, kept ones too, and forgets coroutines and Invokes.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Scene().ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			coroutines.Clear(); invokes.Clear(); destroys.Clear();
			pendingLevel = -1; QuitRequested = false; Time.timeScale = 1f;
		}

		// ---------- the frame ----------
		/// <summary>One frame: Start, Update, coroutines, Invoke, LateUpdate, destroys, OnPostRender on each camera by depth, OnGUI, then a pending level load.</summary>
		public static void Frame(float realDelta)
		{
			Time.Advance(realDelta);
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && Live(b)) { b.started = true; Send(b, "Start", null, false); }
			foreach (MonoBehaviour b in live) if (Live(b)) Send(b, "Update", null, false);
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && (co.owner.destroyed || !co.owner.go.active)) co.done = true;
				else if (!co.done && Ready(co)) Step(co);
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.time < i.time) continue;
				if (i.rate >= 0f) i.time += Mathf.Max(i.rate, 0.0001f); else invokes.Remove(i);
				if (!i.target.destroyed) Send(i.target, i.method, null, false);
			}
			if (PerFrame != null) PerFrame();
			// Physics steps once a frame in this stub, after Update, coroutines and Invoke, while
			// Unity steps it with FixedUpdate on a fixed timestep before Update, possibly several
			// times in one frame.
			Physics.Step();
			foreach (MonoBehaviour b in live) if (Live(b)) Send(b, "LateUpdate", null, false);
			ProcessDestroys();
			foreach (Camera cam in FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth))
				foreach (Component c in cam.gameObject.components.ToArray()) if (c is MonoBehaviour && Live((MonoBehaviour)c)) Send(c, "OnPostRender", null, false);
			foreach (EventType type in Input.GuiEvents())
			{
				Event.current = new Event(type);
				foreach (MonoBehaviour b in Behaviours().OrderBy(m => -GUI.DepthOf(m)))
					if (Live(b) && b.started) { GUI.BeginBehaviour(b); Send(b, "OnGUI", null, false); }
			}
			GUI.EndFrame();
			Input.EndFrame();
			ProcessDestroys();
			if (pendingLevel >= 0) LoadLevelNow(pendingLevel);
		}
		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.active && !b.go.isPrefab; }
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in Scene().ToArray())
				if (g.active) foreach (Component c in g.components) if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}
		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (Time.time >= d.Value) { destroys.Remove(d); DestroyNow(d.Key); }
		}
	}
}
