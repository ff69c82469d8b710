// Stand-in for the Unity engine: built-in components. Nothing is rendered or heard; cameras do the real projection,
// colliders are boxes/spheres by bounds (a MeshCollider hits its triangles), animations and sounds run for their length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, orthographicSize = 5f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		float? _aspect;
		/// <summary>
		/// Here current is always the main camera; in Unity it is the camera that is rendering at
		/// that moment.
		/// </summary>
		public static Camera current { get { return main; } }
		/// <summary>
		/// When no object tagged MainCamera with a camera is found, this stub falls back to any
		/// camera, whereas Unity's main then gives null.
		/// </summary>
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); Camera c = g != null ? g.GetComponent<Camera>() : null; return c ?? (Camera)FindObjectOfType(typeof(Camera)); } }
		public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return _aspect ?? pixelWidth / Mathf.Max(1f, pixelHeight); } set { _aspect = value; } }
		public void ResetAspect() { _aspect = null; }
		public void Render() { }
		static GameObject hovered;
		static Camera() { Engine.PerFrame += Frame; }
		/// <summary>Once a frame: OnRenderImage on the components of each camera's object, and OnMouseEnter/OnMouseExit on the collider under the mouse.</summary>
		static void Frame()
		{
			foreach (Camera c in allCameras)
				if (c.enabled)
					foreach (MonoBehaviour b in c.GetComponents<MonoBehaviour>())
					{
						System.Reflection.MethodInfo m = b.enabled ? b.GetType().GetMethod("OnRenderImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) : null;
						try { if (m != null) m.Invoke(b, new object[] { RenderTexture.GetTemporary(Screen.width, Screen.height), null }); }
						catch (System.Reflection.TargetInvocationException e) { Engine.ReportException(e.InnerException); }
					}
			RaycastHit hit;
			GameObject over = main != null && Physics.Raycast(main.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
			if (over == hovered) return;
			if (hovered) hovered.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
			hovered = over;
			if (over) over.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
		}
		Vector3 ViewDir(Vector2 viewport)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((viewport.x * 2f - 1f) * h * aspect, (viewport.y * 2f - 1f) * h, 1f);
		}
		public Ray ViewportPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(transform.TransformPoint(new Vector3((p.x * 2f - 1f) * orthographicSize * aspect, (p.y * 2f - 1f) * orthographicSize, 0f)), transform.forward);
			return new Ray(transform.position, transform.TransformDirection(ViewDir(p)));
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 l = transform.InverseTransformPoint(w);
			if (orthographic) return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Mathf.Abs(l.z) < 1E-06f ? 1E-06f : l.z;
			return new Vector3(l.x / (z * h * aspect) * 0.5f + 0.5f, l.y / (z * h) * 0.5f + 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { Ray r = ViewportPointToRay(p); return orthographic ? r.origin + r.direction * p.z : transform.position + transform.TransformDirection(ViewDir(p)) * p.z; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f;
		public LightType type = LightType.Point;
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public Material[] sharedMaterials = new Material[] { new Material() };
		public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; } }
		public Material material
		{
			get { if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material() }; return materials[0]; }
			set { sharedMaterial = value; }
		}
		bool instanced, wasVisible;
		/// <summary>The renderer's own copies of its shared materials, made on first use.</summary>
		public Material[] materials
		{
			get { if (!instanced) { instanced = true; sharedMaterials = Array.ConvertAll(sharedMaterials, m => m != null ? new Material(m) : null); } return sharedMaterials; }
			set { sharedMaterials = value; instanced = true; }
		}
		/// <summary>
		/// isVisible here needs only an enabled renderer on an active object; in Unity it is true
		/// only while some camera actually sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.active; } }
		static Renderer() { Engine.PerFrame += () => { foreach (Renderer r in FindObjectsOfType(typeof(Renderer))) r.CheckVisible(); }; }
		/// <summary>OnBecameVisible/OnBecameInvisible when the renderer's centre enters or leaves the view of every enabled camera.</summary>
		void CheckVisible()
		{
			Vector3 centre = bounds.center;
			bool visible = isVisible && Array.Exists(Camera.allCameras, c => { Vector3 v = c.WorldToViewportPoint(centre); return c.enabled && v.z > 0f && v.z <= c.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f; });
			if (visible == wasVisible) return;
			wasVisible = visible;
			gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
		}
		public virtual Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null && f.sharedMesh != null ? Physics.WorldBounds(transform, f.sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public override Bounds bounds { get { return sharedMesh != null ? Physics.WorldBounds(transform, sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }
		public virtual Bounds bounds { get { return Physics.WorldBounds(transform, LocalBounds()); } }
		public virtual bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			// as in the engine, a ray does not hit a collider it starts inside
			if (bounds.Contains(ray.origin) || !bounds.IntersectRay(ray, out d) || d > distance) return false;
			hit.point = ray.GetPoint(d); hit.distance = d; hit.collider = this;
			// The normal here is always taken against the ray, where Unity gives the collider's
			// surface normal at the hit point.
			hit.normal = -ray.direction;
			return true;
		}
		public Vector3 ClosestPointOnBounds(Vector3 p) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f;
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex, smoothSphereCollisions;
		internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero); }
		public override bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			if (sharedMesh == null || sharedMesh.triangles.Length == 0) return base.Raycast(ray, out hit, distance);
			bool found = false;
			Vector3[] v = sharedMesh.vertices; int[] t = sharedMesh.triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 a = transform.TransformPoint(v[t[i]]), b = transform.TransformPoint(v[t[i + 1]]), c = transform.TransformPoint(v[t[i + 2]]);
				Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1E-09f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				if (w < 0f || u + w > 1f) continue;
				float d = Vector3.Dot(e2, q) / det;
				if (d < 0f || d > distance || (found && d >= hit.distance)) continue;
				found = true;
				hit.distance = d; hit.point = ray.GetPoint(d); hit.collider = this; hit.triangleIndex = i / 3;
				hit.normal = Vector3.Cross(e1, e2).normalized;
				hit.barycentricCoordinate = new Vector3(1f - u - w, u, w);
			}
			return found;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true, freezeRotation;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Force ? force / mass * Time.deltaTime : mode == ForceMode.Impulse ? force / mass : mode == ForceMode.Acceleration ? force * Time.deltaTime : force;
		}
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.deltaTime; }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal, barycentricCoordinate;
		public float distance;
		public int triangleIndex;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4, IgnoreRaycastLayer = 4, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Vector3 min = local.min, max = local.max;
			Bounds b = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 0; i < 8; i++) b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
			return b;
		}
		static IEnumerable<Collider> Colliders(int mask)
		{
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
		}
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(mask)) { RaycastHit h; if (c.Raycast(ray, out h, distance)) hits.Add(h); }
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int mask) { return RaycastAll(new Ray(origin, direction), distance, mask); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int mask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, mask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int mask) { return Raycast(new Ray(origin, direction), out hit, distance, mask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int mask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, mask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, DefaultRaycastLayers); }
		public static Collider[] OverlapSphere(Vector3 p, float radius) { return OverlapSphere(p, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 p, float radius, int mask)
		{
			return Colliders(mask).Where(c => (c.ClosestPointOnBounds(p) - p).sqrMagnitude <= radius * radius).ToArray();
		}
		static long Key(Collider a, Collider b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x; }
		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b)); }
		/// <summary>Trigger messages: each pair of overlapping colliders where one is a trigger gets Enter, Stay and Exit.</summary>
		internal static void Step()
		{
			Collider[] all = Colliders(AllLayers).ToArray();
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					// Unlike Unity, no Rigidbody is needed on either collider for these trigger
					// messages.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || ignored.Contains(Key(a, b))) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					long k = Key(a, b);
					now[k] = new KeyValuePair<Collider, Collider>(a, b);
					string msg = touching.ContainsKey(k) ? "OnTriggerStay" : "OnTriggerEnter";
					a.gameObject.SendMessage(msg, b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage(msg, a, SendMessageOptions.DontRequireReceiver);
				}
			foreach (var p in touching)
				if (!now.ContainsKey(p.Key))
				{
					if (p.Value.Key) p.Value.Key.gameObject.SendMessage("OnTriggerExit", p.Value.Value, SendMessageOptions.DontRequireReceiver);
					if (p.Value.Value) p.Value.Value.gameObject.SendMessage("OnTriggerExit", p.Value.Key, SendMessageOptions.DontRequireReceiver);
				}
			touching = now;
		}
	}

	/// <summary>A sound source: a clip "plays" for its length divided by pitch, in game time; nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minVolume, maxVolume = 1f, minDistance = 1f, maxDistance = 500f, panLevel = 1f, rolloffFactor = 1f;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		float startedAt = -1f, pausedAt = -1f;
		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { startedAt = Time.time; pausedAt = -1f; }
		/// <summary>
		/// The delay is ignored and the clip starts at once, where Unity waits that many samples
		/// before playing.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { startedAt = -1f; pausedAt = -1f; }
		public void Pause() { if (isPlaying) pausedAt = Time.time; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
		public float time
		{
			get { if (startedAt < 0f) return 0f; float t = ((pausedAt >= 0f ? pausedAt : Time.time) - startedAt) * pitch; return clip != null && loop ? Mathf.Repeat(t, clip.length) : t; }
			set { startedAt = Time.time - value / Mathf.Max(pitch, 0.0001f); }
		}
		public bool isPlaying
		{
			get
			{
				if (startedAt < 0f || pausedAt >= 0f || clip == null) return false;
				return loop || (Time.time - startedAt) * pitch < clip.length;
			}
		}
	}

	/// <summary>An animation clip: a name and a length, no curves.</summary>
	public class AnimationClip : Object
	{
		public float length = 1f, frameRate = 30f;
		public WrapMode wrapMode;
		public AnimationClip() { }
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time, speed = 1f, weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		internal readonly List<Transform> mixing = new List<Transform>();
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public void AddMixingTransform(Transform t) { mixing.Add(t); }
		public void AddMixingTransform(Transform t, bool recursive) { mixing.Add(t); }
		public void RemoveMixingTransform(Transform t) { mixing.Remove(t); }
		internal WrapMode Wrap { get { return wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Default; } }
		internal void Advance(float dt)
		{
			if (!enabled) return;
			time += dt * speed;
			WrapMode w = Wrap;
			if ((w == WrapMode.Default || w == WrapMode.Once) && (speed >= 0f ? time >= length : time <= 0f)) { enabled = false; time = 0f; weight = 0f; }
		}
	}

	/// <summary>Animation states by name; time advances each frame, nothing moves.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public AnimationClip[] animations = new AnimationClip[0];
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		static readonly List<Animation> all = new List<Animation>();
		static Animation() { Engine.PerFrame += () => { all.RemoveAll(a => a.destroyed); foreach (Animation a in all.ToArray()) if (a.enabled && a.gameObject.active) foreach (AnimationState s in a.states.ToArray()) s.Advance(Time.deltaTime); }; }
		void Awake()
		{
			all.Add(this);
			foreach (AnimationClip c in animations) if (c != null) AddClip(c, c.name);
			if (clip != null && this[clip.name] == null) AddClip(clip, clip.name);
			if (playAutomatically && clip != null) Play();
		}
		void Ensure() { if (!all.Contains(this) && !gameObject.isPrefab) all.Add(this); }
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public int GetClipCount() { return states.Count; }
		public void AddClip(AnimationClip c, string name)
		{
			Ensure();
			RemoveClip(name);
			states.Add(new AnimationState { owner = this, clip = c, name = name, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
		}
		/// <summary>
		/// The frame range is ignored, so the state covers the whole clip, where Unity cuts the
		/// clip to those frames.
		/// </summary>
		public void AddClip(AnimationClip c, string name, int firstFrame, int lastFrame) { AddClip(c, name); }
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip c) { states.RemoveAll(s => s.clip == c); }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// The mode is ignored here and only states of the same layer are stopped, where Unity
		/// honours the mode given.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.weight = 0f; }
			if (!s.enabled) s.time = s.speed < 0f ? s.length : 0f;
			s.enabled = true; s.weight = 1f;
			return true;
		}
		/// <summary>
		/// Cross-fades switch at once in this stub, with no fade over fadeLength as in Unity; the
		/// other states of the layer just stop.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Blend(string name) { Blend(name, 1f, 0.3f); }
		public void Blend(string name, float targetWeight) { Blend(name, targetWeight, 0.3f); }
		/// <summary>
		/// The weight is set at once here instead of fading toward the target over fadeLength as in
		/// Unity, and a target of zero disables the state.
		/// </summary>
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			if (s == null) return;
			if (!s.enabled) s.time = 0f;
			s.enabled = targetWeight > 0f; s.weight = targetWeight;
		}
		/// <summary>
		/// The state starts playing at once and stops its layer, where Unity queues a copy of the
		/// state to play after the current ones and returns that copy.
		/// </summary>
		public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; s.weight = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; s.weight = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		public void Sample() { }
	}

	/// <summary>A legacy particle emitter: each frame it emits while `emit` is on (all at once when oneShot) and its
	/// particles live for their energy in seconds; it draws nothing. With a ParticleAnimator set to autodestruct, the
	/// object is destroyed once it has emitted and no particle is left.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true, useWorldSpace = true, oneShot;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		readonly List<float> deaths = new List<float>();
		float due; bool emitted;
		public int particleCount { get { return deaths.Count; } }
		public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }
		public void Emit(int count) { for (int i = 0; i < count; i++) deaths.Add(Time.time + Random.Range(minEnergy, maxEnergy)); emitted |= count > 0; }
		public void ClearParticles() { deaths.Clear(); }
		static ParticleEmitter() { Engine.PerFrame += () => { foreach (ParticleEmitter e in FindObjectsOfType(typeof(ParticleEmitter))) e.Step(); }; }
		void Step()
		{
			deaths.RemoveAll(t => t <= Time.time);
			ParticleAnimator animator = GetComponent<ParticleAnimator>();
			if (animator != null && animator.autodestruct && emitted && deaths.Count == 0) { Destroy(gameObject); return; }
			if (!emit || !enabled) return;
			if (oneShot) { if (deaths.Count == 0) Emit(); return; }
			due += Random.Range(minEmission, maxEmission) * Time.deltaTime;
			Emit((int)due);
			due -= (int)due;
		}
	}
	public class ParticleAnimator : Component { public bool autodestruct; }
	public class ParticleRenderer : Renderer { }
}
