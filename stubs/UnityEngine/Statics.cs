// Stand-in for the Unity engine: time, application, input, screen, PlayerPrefs, Debug, quality and system settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8 }
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
		[Obsolete] keyDown = 4, [Obsolete] keyUp = 5, [Obsolete] mouseDown = 0, [Obsolete] mouseUp = 1 }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static int captureFramerate;
		public static float fixedDeltaTime = 0.02f;
		internal static void Advance(float realDelta)
		{
			if (captureFramerate > 0) realDelta = 1f / captureFramerate;
			realtimeSinceStartup += realDelta;
			deltaTime = realDelta * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string absoluteURL { get { return ""; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.Levels.Count > Engine.loadedLevel ? Engine.Levels[Engine.loadedLevel] : ""; } }
		public static int levelCount { get { return Engine.Levels.Count; } }
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.Levels.Count) { Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
			Engine.RequestLevel(index);
		}
		public static void LoadLevel(string name)
		{
			int index = Engine.Levels.IndexOf(name);
			if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			Engine.RequestLevel(index);
		}
		public static void Quit() { Engine.QuitRequested = true; }
		public static void DontDestroyOnLoad(Object o) { Object.DontDestroyOnLoad(o); }
		public static void ExternalCall(string functionName, params object[] args) { }
		public static void ExternalEval(string script) { }
		public static void CaptureScreenshot(string filename) { }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
	}

	public static class Input
	{
		static readonly HashSet<string> down = new HashSet<string>(), held = new HashSet<string>(), up = new HashSet<string>();
		static bool mouseDown;
		public static Vector3 mousePosition { get; private set; }
		public static string inputString { get; private set; }
		static string Name(string key) { return key.ToLowerInvariant(); }
		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }
		public static bool GetKey(string key) { return held.Contains(Name(key)); }
		public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
		public static bool GetKeyDown(string key) { return down.Contains(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
		public static bool GetKeyUp(string key) { return up.Contains(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(Name(key)); }
		public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseDown; }
		public static float GetAxis(string axis) { return 0f; }
		public static bool GetButtonDown(string button) { return false; }

		/// <summary>Host: key goes down now (GetKeyDown this frame) and stays held until KeyUp.</summary>
		public static void KeyDown(string key)
		{
			key = Name(key);
			down.Add(key); held.Add(key);
			if (key.Length == 1) inputString += key;
			else if (key == "return" || key == "enter") inputString += "\n";
			else if (key == "space") inputString += " ";
			else if (key == "backspace") inputString += "\b";
		}
		public static void KeyUp(string key) { key = Name(key); held.Remove(key); up.Add(key); }
		/// <summary>Host: the mouse moves to a screen point (origin bottom-left) and its left button is pressed this frame.</summary>
		public static void Click(float x, float y) { mousePosition = new Vector3(x, y, 0f); mouseDown = true; }
		public static void MoveMouse(float x, float y) { mousePosition = new Vector3(x, y, 0f); }
		internal static IEnumerable<EventType> GuiEvents()
		{
			bool gui = GUI.InputPending;
			if (down.Count > 0) yield return EventType.KeyDown;
			if (mouseDown || gui) yield return EventType.MouseDown;
			if (gui) yield return EventType.MouseUp;
			yield return EventType.Layout;
			yield return EventType.Repaint;
		}
		internal static string FirstKeyDown { get { return down.FirstOrDefault(); } }
		internal static bool MouseWentDown { get { return mouseDown; } }
		internal static void EndFrame() { down.Clear(); up.Clear(); mouseDown = false; inputString = ""; }
		static Input() { inputString = ""; }
	}

	public sealed class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public char character;
		public Vector2 mousePosition;
		public int button, clickCount = 1;
		public bool shift, control, alt, command;
		public static Event current;
		public Event() { }
		internal Event(EventType t)
		{
			type = t;
			mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			shift = Input.GetKey("left shift") || Input.GetKey("right shift");
			control = Input.GetKey("left ctrl") || Input.GetKey("right ctrl");
			alt = Input.GetKey("left alt") || Input.GetKey("right alt");
			string key = Input.FirstKeyDown;
			if (t == EventType.KeyDown && key != null)
			{
				if (key.Length == 1) character = key[0];
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (k.ToString().ToLowerInvariant() == key) keyCode = k;
			}
		}
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
		public void Use() { type = EventType.Used; }
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen;
		public static bool showCursor = true;
		public static bool lockCursor;
		static Screen() { width = 1024; height = 768; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = 800, height = 600, refreshRate = 60 }, new Resolution { width = 1024, height = 768, refreshRate = 60 }, new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1280, height = 1024, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int rate) { SetResolution(w, h, full); }
	}

	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			return values;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static void Set(string key, string value) { Values()[key] = value; Save(); }
		public static void Save() { File.WriteAllLines(file, Values().Select(p => Escape(p.Key) + "\t" + Escape(p.Value))); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values().TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int r; return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float r; return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { Values().Remove(key); Save(); }
		public static void DeleteAll() { Values().Clear(); Save(); }
		/// <summary>Test and host helper: forget the cached values (the file is read again).</summary>
		public static void Reload() { values = null; }
	}

	public static class Debug
	{
		public static Action<string> Output = line => Console.Error.WriteLine(line);
		public static void Log(object message) { Output("log: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Output("warn: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Output("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { LogError(e); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
		public static int pixelLightCount = 2;
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	/// <summary>Gizmos draw nothing here.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawIcon(Vector3 c, string name) { }
	}

	/// <summary>GL draws nothing here.</summary>
	public static class GL
	{
		public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
		public static void LoadIdentity() { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	/// <summary>Graphics draws nothing here; Blit copies nothing.</summary>
	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void DrawTexture(Rect r, Texture t) { }
	}
}
