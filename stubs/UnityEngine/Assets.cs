// Stand-in for the Unity engine: assets (textures, sounds, movies, fonts, materials, shaders, text, meshes, clips)
// as blank placeholders that carry their name, and Resources.Load over the Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
		public int anisoLevel;
		public Texture() { width = 64; height = 64; }
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void SetPixel(int x, int y, Color c) { }
		/// <summary>
		/// GetPixel always gives Color.clear and SetPixel keeps nothing in this stub, unlike Unity,
		/// where a pixel set on a readable texture and applied reads back.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.clear; }
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		/// <summary>
		/// EncodeToPNG gives an empty array here, where Unity returns the encoded PNG bytes;
		/// LoadImage only reports whether any data came and keeps the size, where Unity decodes the
		/// image and takes on its size.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public static RenderTexture active;
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depth) { return new RenderTexture(width, height, depth); }
		public static void ReleaseTemporary(RenderTexture t) { }
		public bool Create() { return true; }
		public void Release() { }
		public bool isPowerOfTwo;
	}
	/// <summary>A movie: it "plays" for its duration in game time and shows nothing.</summary>
	public class MovieTexture : Texture
	{
		public float duration = 1f;
		public bool loop;
		public AudioClip audioClip;
		float startedAt = -1f;
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1f; }
		public void Pause() { startedAt = -1f; }
		public bool isPlaying { get { return startedAt >= 0f && (loop || Time.time - startedAt < duration); } }
		public bool isReadyToPlay { get { return true; } }
		internal override Object CloneAsset() { MovieTexture m = (MovieTexture)base.CloneAsset(); return m; }
	}
	/// <summary>A sound: a name and a length in seconds, no samples.</summary>
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;
		public int samples { get { return (int)(length * frequency); } }
		public bool isReadyToPlay { get { return true; } }
	}
	public class Font : Object { public Material material; }
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public bool isSupported { get { return true; } }
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { object v; return properties.TryGetValue("_MainTex_Scale", out v) ? (Vector2)v : Vector2.one; } set { properties["_MainTex_Scale"] = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.properties) properties[p.Key] = p.Value; }
		/// <summary>
		/// The shader source text is ignored in this stub; Unity builds the material's shader from
		/// it.
		/// </summary>
		public Material(string contents) { shader = new Shader(); }
		T Get<T>(string key, T fallback) { object v; return properties.TryGetValue(key, out v) ? (T)v : fallback; }
		/// <summary>
		/// Every property name counts as present here, where Unity answers by the properties of the
		/// material's shader.
		/// </summary>
		public bool HasProperty(string name) { return true; }
		public void SetColor(string name, Color c) { properties[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float f) { properties[name] = f; }
		public void SetTexture(string name, Texture t) { properties[name] = t; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 o) { properties[name + "_Offset"] = o; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_Offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 s) { properties[name + "_Scale"] = s; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_Scale", Vector2.one); }
		public bool SetPass(int pass) { return true; }
		internal override Object CloneAsset() { return new Material(this); }
		/// <summary>The inspector's view: the name and the properties set on it.</summary>
		public override string ToString() { return name + " {" + string.Join(", ", System.Linq.Enumerable.Select(properties, p => p.Key + " = " + (p.Value is Object ? ((Object)p.Value).name : p.Value))) + "}"; }
	}
	public class TextAsset : Object
	{
		public string text = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		public override string ToString() { return text; }
	}
	public class PhysicMaterial : Object { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		int[][] submeshes;
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get { return submeshes == null ? 1 : submeshes.Length; } set { submeshes = new int[value][]; for (int i = 0; i < value; i++) submeshes[i] = new int[0]; } }
		public int[] GetTriangleStrip(int submesh) { return new int[0]; } // meshes here hold triangle lists only
		/// <summary>
		/// A strip is stored as if it were a triangle list in this stub, where Unity converts the
		/// strip into triangles.
		/// </summary>
		public void SetTriangleStrip(int[] strip, int submesh) { SetTriangles(strip, submesh); }
		public int[] GetTriangles(int submesh) { return submeshes == null ? triangles : submeshes[submesh]; }
		public void SetTriangles(int[] tris, int submesh)
		{
			if (submeshes == null) { triangles = tris; return; }
			submeshes[submesh] = tris;
			List<int> all = new List<int>(); foreach (int[] s in submeshes) all.AddRange(s); triangles = all.ToArray();
		}
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; submeshes = null; }
		public void RecalculateBounds() { }
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				for (int k = 0; k < 3; k++) n[triangles[i + k]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void Optimize() { }
		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.vertices = (Vector3[])vertices.Clone(); m.triangles = (int[])triangles.Clone();
			return m;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		/// <summary>The Resources folder: beside the running program.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			o = LoadNew(path, type);
			if (o != null) loaded[key] = o;
			return o;
		}
		/// <summary>Test helper: forget every loaded resource.</summary>
		public static void UnloadAll() { loaded.Clear(); }
		static Object LoadNew(string path, Type type)
		{
			string file = Path.Combine(Root, path);
			if (File.Exists(file + ".json") && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject prefab = PrefabData.LoadPrefab(path);
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				return prefab.GetComponent(type);
			}
			// For a component type with no prefab file, this stub makes a new object holding that
			// component instead of giving null, as Unity does for a missing path.
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = new GameObject(Path.GetFileName(path), true);
				return g.AddComponent(type);
			}
			if (type == typeof(TextAsset) || (type == typeof(Object) && File.Exists(file + ".txt")))
				return File.Exists(file + ".txt") ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") } : null;
			if (type == typeof(Object) || type == typeof(GameObject) || type.IsAbstract) return null;
			// Any other concrete asset type gives a blank placeholder even with no file at the
			// path, where Unity returns null.
			return Placeholder(path, type);
		}
		/// <summary>A blank placeholder asset carrying its name; a sound or movie takes its length from Resources/path.json when present.</summary>
		internal static Object Placeholder(string path, Type type)
		{
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			string file = Path.Combine(Root, path + ".json");
			if (File.Exists(file)) PrefabData.Fill(o, System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)).RootElement, null);
			return o;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir))
				{
					string rel = Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/');
					Object o = Load(rel, type);
					if (o != null && type.IsInstanceOfType(o)) list.Add(o);
				}
			return list.ToArray();
		}
	}
}
