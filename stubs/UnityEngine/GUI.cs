// Stand-in for the Unity engine: the immediate-mode GUI, drawn as text. Each OnGUI pass records its controls one a line
// (indented by window and area); the host prints the screen when it changes and answers clicks and typing through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextClipping { Overflow = 0, Clip = 1 }
	public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		/// <summary>
		/// Each get builds a new empty GUIContent in this stub, while Unity's GUIContent.none is a
		/// single static instance.
		/// </summary>
		public static GUIContent none { get { return new GUIContent(""); } }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
		internal string Shown { get { return !string.IsNullOrEmpty(text) ? text : image != null ? image.name : ""; } }
		// as the screen prints it: text or picture, then the tooltip
		internal string Printed { get { return GUI.Printed(Shown + (string.IsNullOrEmpty(tooltip) ? "" : " | " + tooltip)); } }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
		public Rect Add(Rect r) { return new Rect(r.x - left, r.y - top, r.width + horizontal, r.height + vertical); }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState(),
			onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText, stretchWidth = true, stretchHeight;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth, fixedHeight;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			Engine.CopyFields(other, this, typeof(GUIStyle), new Dictionary<object, object>(), 0);
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
		/// <summary>
		/// Unity takes the line height from the font, while this stub uses fontSize, or 13 when it
		/// is 0, plus 3, so an unset style gives 16.
		/// </summary>
		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) + 3; } }
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			// The width is estimated from the character count, not measured from glyphs as Unity
			// does: "Hello" with fontSize 0 and no padding gives 5 * 13 * 0.55 = 35.75 wide and 16
			// high.
			float w = lines.Max(l => l.Length) * (fontSize > 0 ? fontSize : 13) * 0.55f + padding.horizontal;
			float h = lines.Length * lineHeight + padding.vertical;
			if (content.image != null) { w += content.image.width; h = Mathf.Max(h, content.image.height + padding.vertical); }
			return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : h);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0) return fixedHeight;
			Vector2 s = CalcSize(content);
			// The row count comes from that estimated width: a 100-wide text in a 40-wide box
			// without padding gives ceil(100 / 40) = 3 rows, then it is multiplied again by the
			// number of newline-separated lines.
			int rows = wordWrap && width > padding.horizontal ? Mathf.Max(1, Mathf.CeilToInt((s.x - padding.horizontal) / (width - padding.horizontal))) : 1;
			return rows * lineHeight * Mathf.Max(1, (content.text ?? "").Split('\n').Length) + padding.vertical;
		}
		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth) { minWidth = maxWidth = CalcSize(content).x; }
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
	}

	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, button = new GUIStyle { name = "button" }, toggle = new GUIStyle { name = "toggle" },
			label = new GUIStyle { name = "label", wordWrap = true }, textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" },
			window = new GUIStyle { name = "window" }, horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle(), verticalSlider = new GUIStyle(),
			verticalSliderThumb = new GUIStyle(), horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle(),
			horizontalScrollbarLeftButton = new GUIStyle(), horizontalScrollbarRightButton = new GUIStyle(), verticalScrollbar = new GUIStyle(),
			verticalScrollbarThumb = new GUIStyle(), verticalScrollbarUpButton = new GUIStyle(), verticalScrollbarDownButton = new GUIStyle(), scrollView = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle FindStyle(string name)
		{
			// Only these eight styles and the custom ones are searched in this stub; Unity also
			// finds the slider, scrollbar and thumb styles by name.
			foreach (GUIStyle s in new[] { box, button, toggle, label, textField, textArea, window, scrollView }.Concat(customStyles))
				if (s != null && string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
		/// <summary>
		/// An unknown name gives a new empty style with that name in this stub, while Unity logs a
		/// warning that the style cannot be found and returns its error style.
		/// </summary>
		public GUIStyle GetStyle(string name) { return FindStyle(name) ?? new GUIStyle { name = name }; }
	}

	public sealed class GUILayoutOption
	{
		internal string kind; internal object value;
		internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// The rect always sits at the origin and only the width and height options count; Unity
		/// places it by the layout and also honours the min, max and expand options.
		/// </summary>
		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] o)
		{
			Vector2 s = style.CalcSize(content);
			foreach (GUILayoutOption opt in o) { if (opt.kind == "width") s.x = (float)opt.value; else if (opt.kind == "height") s.y = (float)opt.value; }
			return new Rect(0, 0, s.x, s.y);
		}
		public static Rect GetRect(float width, float height, params GUILayoutOption[] o) { return new Rect(0, 0, width, height); }
		/// <summary>
		/// This stub always gives an empty rect at the origin, while Unity gives the rect of the
		/// last laid-out control.
		/// </summary>
		public static Rect GetLastRect() { return new Rect(0, 0, 0, 0); }
	}

	public static class GUIUtility
	{
		public static int hotControl, keyboardControl;
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
		/// <summary>
		/// Both conversions return the point unchanged in this stub, while Unity adds or removes
		/// the offsets of the enclosing groups, windows and matrix.
		/// </summary>
		public static Vector2 GUIToScreenPoint(Vector2 p) { return p; }
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static GUISkin defaultSkin, currentSkin;
		/// <summary>
		/// The default skin here is a fresh GUISkin whose styles carry only names (the label also
		/// word wrap), with no fonts or backgrounds, unlike Unity's built-in skin.
		/// </summary>
		public static GUISkin skin { get { if (currentSkin == null) { if (defaultSkin == null) defaultSkin = ScriptableObject.CreateInstance<GUISkin>(); return defaultSkin; } return currentSkin; } set { currentSkin = value; } }
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true, changed;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static string tooltip = "";
		static readonly Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
		static MonoBehaviour current;
		public static int depth { get { int d; return current != null && depths.TryGetValue(current, out d) ? d : 0; } set { if (current != null) depths[current] = value; } }
		internal static int DepthOf(MonoBehaviour b) { int d; return depths.TryGetValue(b, out d) ? d : 0; }

		// ----- the text screen -----
		/// <summary>Host: where a changed screen is printed.</summary>
		public static Action<IList<string>> ScreenChanged = lines => { foreach (string l in lines) Console.WriteLine(l); };
		static List<string> lines = new List<string>(), lastScreen = new List<string>();
		// the clickable controls of the screen being drawn and of the last one, each with whether it lies in a window
		static List<KeyValuePair<GUIContent, bool>> controls = new List<KeyValuePair<GUIContent, bool>>(), lastControls = new List<KeyValuePair<GUIContent, bool>>();
		static int indent, fieldCount, sliderCount, windowDepth;
		static string clickText;
		static bool clickExact, clickWindow;
		static int clickNth, clickSeen, clickHot;
		static Event pass;
		static int pendingField = -1; static string pendingText;
		static int pendingSlider = -1; static float pendingValue;
		static bool recording;
		/// <summary>The controls of the last drawn screen, one a line.</summary>
		public static IList<string> Screen { get { return lastScreen; } }
		internal static void BeginBehaviour(MonoBehaviour b)
		{
			current = b;
			GUI.matrix = Matrix4x4.identity; color = backgroundColor = contentColor = Color.white; enabled = true;
			if (Event.current != pass) { pass = Event.current; clickSeen = 0; sliderCount = 0; }
			if (Event.current.type == EventType.Repaint && !recording) { recording = true; lines = new List<string>(); controls = new List<KeyValuePair<GUIContent, bool>>(); indent = 0; fieldCount = 0; }
		}
		internal static void EndFrame()
		{
			clickText = null; pendingSlider = -1;
			if (recording)
			{
				recording = false;
				pendingField = -1;
				lastControls = controls;
				if (!lines.SequenceEqual(lastScreen)) { lastScreen = lines; ScreenChanged(lines); }
			}
			else if (lastScreen.Count > 0) { lastScreen = new List<string>(); lastControls = new List<KeyValuePair<GUIContent, bool>>(); ScreenChanged(lastScreen); }
			current = null;
		}
		/// <summary>Engine: the next frame brings a mouse press (MouseDown and MouseUp) for a click or a slider.</summary>
		internal static bool InputPending { get { return clickText != null || pendingSlider > 0; } }
		/// <summary>Host: in the next frame's MouseDown/MouseUp events, the control whose text or tooltip is TEXT (exactly, else
		/// whose printed text contains it) takes the click: the nth of them as printed (1-based), or with nth 0 the first that
		/// takes input, one in a window first.</summary>
		public static bool Click(string text, int nth = 0)
		{
			clickExact = lastControls.Any(c => Matches(c.Key, text, true));
			List<KeyValuePair<GUIContent, bool>> found = lastControls.Where(c => Matches(c.Key, text, clickExact)).ToList();
			if (found.Count < Math.Max(nth, 1)) return false;
			clickText = text; clickNth = nth; clickHot = 0;
			// windows lie over the rest of the screen
			clickWindow = found.Any(c => c.Value);
			return true;
		}
		static bool Matches(GUIContent c, string text, bool exact)
		{
			return exact ? c.Printed == text || Printed(c.Shown) == text || c.tooltip == text : c.Printed.Contains(text);
		}
		internal static string Printed(string text) { return text.Replace("\n", " / "); }
		/// <summary>Host: the n-th text field (1-based) of the next pass gets TEXT.</summary>
		public static void Type(int n, string text) { pendingField = n; pendingText = text; }
		/// <summary>Host: the n-th slider (1-based) is moved to VALUE in the next frame's MouseDown event.</summary>
		public static void Slide(int n, float value) { pendingSlider = n; pendingValue = value; }

		static void Record(string line) { if (recording && Event.current != null && Event.current.type == EventType.Repaint) lines.Add(new string(' ', indent * 2) + Printed(line)); }
		internal static void Indent(int d) { indent = Math.Max(0, indent + d); }
		// as the engine does: the control hit takes the MouseDown and answers at the MouseUp; the game may have turned
		// either event into Ignore (GUIController keeps input from windows under the top one)
		static bool Answer(GUIContent c)
		{
			if (recording && Event.current.type == EventType.Repaint) controls.Add(new KeyValuePair<GUIContent, bool>(new GUIContent(c), windowDepth > 0));
			if (clickText == null || !Matches(c, clickText, clickExact)) return false;
			clickSeen++;
			if (!enabled) return false;
			if (Event.current.type == EventType.MouseDown && clickHot == 0 && (clickNth > 0 ? clickSeen == clickNth : !clickWindow || windowDepth > 0))
			{
				clickHot = clickSeen;
				Event.current.Use();
			}
			else if (Event.current.type == EventType.MouseUp && clickSeen == clickHot)
			{
				clickText = null;
				Event.current.Use();
				return true;
			}
			return false;
		}
		internal static bool DoButton(GUIContent c) { Record("[button] " + c.Printed); bool r = Answer(c); if (r) changed = true; return r; }
		internal static bool DoToggle(bool value, GUIContent c)
		{
			Record((value ? "[toggle x] " : "[toggle  ] ") + c.Printed);
			if (Answer(c)) { changed = true; return !value; }
			return value;
		}
		/// <summary>
		/// The value changes only when the host calls Slide, and then jumps straight to the clamped
		/// target; Unity moves it by mouse dragging and keyboard input.
		/// </summary>
		internal static float DoSlider(float value, float left, float right)
		{
			sliderCount++;
			Record("[slider " + sliderCount + "] " + value.ToString(CultureInfo.InvariantCulture) + " (" + left.ToString(CultureInfo.InvariantCulture) + ".." + right.ToString(CultureInfo.InvariantCulture) + ")");
			if (pendingSlider != sliderCount || Event.current.type != EventType.MouseDown || !enabled) return value;
			pendingSlider = -1;
			Event.current.Use();
			changed = true;
			return Mathf.Clamp(pendingValue, Mathf.Min(left, right), Mathf.Max(left, right));
		}
		/// <summary>
		/// New text arrives only from the host's Type and only in a Repaint pass, while Unity edits
		/// the field through keyboard events.
		/// </summary>
		internal static string DoField(string text)
		{
			fieldCount++;
			Record("[field " + fieldCount + "] " + text);
			if (recording && Event.current.type == EventType.Repaint && pendingField == fieldCount) { pendingField = -1; changed = true; return pendingText; }
			return text;
		}
		internal static void DoLabel(GUIContent c)
		{
			if (!string.IsNullOrEmpty(c.text)) Record("label: " + c.Printed);
			else if (c.image != null) Record("[texture] " + c.Printed);
		}
		internal static void DoBox(GUIContent c)
		{
			if (!string.IsNullOrEmpty(c.text)) Record("[box] " + c.Printed);
			else if (c.image != null) Record("[texture] " + c.Printed);
		}
		internal static int DoGrid(int selected, GUIContent[] contents)
		{
			int r = selected;
			for (int i = 0; i < contents.Length; i++) if (DoButton(contents[i])) r = i;
			return r;
		}
		internal static void DoWindow(int id, WindowFunction func, GUIContent title)
		{
			Record("[window] " + title.Printed);
			Indent(1); windowDepth++;
			try { func(id); } finally { Indent(-1); windowDepth--; }
		}
		internal static GUIContent C(string t) { return new GUIContent(t ?? ""); }
		internal static GUIContent C(Texture t) { return new GUIContent(t); }
		// an empty control shows its style's background, as the engine draws it
		internal static GUIContent C(GUIContent c, GUIStyle s) { return string.IsNullOrEmpty(c.text) && c.image == null && s != null && s.normal.background != null ? new GUIContent(s.normal.background) : c; }

		/// <summary>
		/// Throughout these overloads the Rect is ignored, and so is the style except in the Button
		/// overloads that take a GUIContent and a style: controls print in call order, not by
		/// position.
		/// </summary>
		public static void Label(Rect r, string text) { DoLabel(C(text)); }
		public static void Label(Rect r, Texture image) { DoLabel(C(image)); }
		public static void Label(Rect r, GUIContent content) { DoLabel(content); }
		public static void Label(Rect r, string text, GUIStyle style) { DoLabel(C(text)); }
		public static void Label(Rect r, Texture image, GUIStyle style) { DoLabel(C(image)); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { DoLabel(content); }
		public static void Box(Rect r, string text) { DoBox(C(text)); }
		public static void Box(Rect r, Texture image) { DoBox(C(image)); }
		public static void Box(Rect r, GUIContent content) { DoBox(content); }
		public static void Box(Rect r, string text, GUIStyle style) { DoBox(C(text)); }
		public static void Box(Rect r, Texture image, GUIStyle style) { DoBox(C(image)); }
		public static void Box(Rect r, GUIContent content, GUIStyle style) { DoBox(content); }
		public static bool Button(Rect r, string text) { return DoButton(C(text)); }
		public static bool Button(Rect r, Texture image) { return DoButton(C(image)); }
		public static bool Button(Rect r, GUIContent content) { return DoButton(content); }
		public static bool Button(Rect r, string text, GUIStyle style) { return DoButton(C(text)); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return DoButton(C(image)); }
		public static bool Button(Rect r, GUIContent content, GUIStyle style) { return DoButton(C(content, style)); }
		/// <summary>
		/// Unity's RepeatButton returns true on each frame the button is held down, while this stub
		/// behaves like Button and returns true once, at the mouse release.
		/// </summary>
		public static bool RepeatButton(Rect r, string text) { return DoButton(C(text)); }
		public static bool Toggle(Rect r, bool value, string text) { return DoToggle(value, C(text)); }
		public static bool Toggle(Rect r, bool value, GUIContent content) { return DoToggle(value, content); }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return DoToggle(value, C(text)); }
		public static bool Toggle(Rect r, bool value, GUIContent content, GUIStyle style) { return DoToggle(value, content); }
		public static string TextField(Rect r, string text) { return DoField(text); }
		/// <summary>
		/// maxLength is ignored here, so text given by Type is not cut to that length as Unity
		/// does.
		/// </summary>
		public static string TextField(Rect r, string text, int maxLength) { return DoField(text); }
		public static string TextField(Rect r, string text, GUIStyle style) { return DoField(text); }
		public static string TextField(Rect r, string text, int maxLength, GUIStyle style) { return DoField(text); }
		/// <summary>
		/// The mask is ignored and the real text is printed, while Unity shows one mask character
		/// for each character of the text.
		/// </summary>
		public static string PasswordField(Rect r, string text, char mask) { return DoField(text); }
		public static string TextArea(Rect r, string text) { return DoField(text); }
		public static string TextArea(Rect r, string text, GUIStyle style) { return DoField(text); }
		public static float HorizontalSlider(Rect r, float value, float left, float right) { return DoSlider(value, left, right); }
		public static float VerticalSlider(Rect r, float value, float top, float bottom) { return DoSlider(value, top, bottom); }
		/// <summary>
		/// xCount is ignored and the selected entry is printed like any other button, while Unity
		/// arranges the grid in columns and draws the selection as pressed.
		/// </summary>
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount) { return DoGrid(selected, texts.Select(C).ToArray()); }
		public static int Toolbar(Rect r, int selected, string[] texts) { return DoGrid(selected, texts.Select(C).ToArray()); }
		public static void DrawTexture(Rect r, Texture image) { if (image != null) Record("[texture] " + image.name); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { DrawTexture(r, image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { DrawTexture(r, image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend, float aspect) { DrawTexture(r, image); }
		/// <summary>
		/// Groups neither clip nor offset their contents in this stub; a group with content only
		/// prints a box line.
		/// </summary>
		public static void BeginGroup(Rect r) { }
		public static void BeginGroup(Rect r, GUIStyle style) { }
		public static void BeginGroup(Rect r, string text) { DoBox(C(text)); }
		public static void BeginGroup(Rect r, Texture image) { DoBox(C(image)); }
		public static void BeginGroup(Rect r, GUIContent content) { DoBox(content); }
		public static void BeginGroup(Rect r, string text, GUIStyle style) { DoBox(C(text)); }
		public static void BeginGroup(Rect r, GUIContent content, GUIStyle style) { DoBox(content); }
		public static void EndGroup() { }
		/// <summary>
		/// The scroll position is returned unchanged and nothing is clipped, so every control in
		/// the view is printed.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) { return scroll; }
		public static void EndScrollView() { }
		/// <summary>
		/// The window function runs at once, inside this call, while Unity calls window functions
		/// after the rest of the OnGUI code; the rect comes back unchanged, so windows never move.
		/// </summary>
		public static Rect Window(int id, Rect r, WindowFunction func, string text) { DoWindow(id, func, C(text)); return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent content) { DoWindow(id, func, content); return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style) { DoWindow(id, func, C(text)); return r; }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent content, GUIStyle style) { DoWindow(id, func, content); return r; }
		/// <summary>
		/// Dragging, ordering and focusing windows and controls do nothing in this stub.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect r) { }
		public static void BringWindowToFront(int id) { }
		public static void FocusWindow(int id) { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption("width", w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption("height", h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption("minWidth", w); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption("maxWidth", w); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption("minHeight", h); }
		public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption("maxHeight", h); }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption("expandWidth", e); }
		public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption("expandHeight", e); }

		public static void Label(string text, params GUILayoutOption[] o) { GUI.DoLabel(GUI.C(text)); }
		public static void Label(Texture image, params GUILayoutOption[] o) { GUI.DoLabel(GUI.C(image)); }
		public static void Label(GUIContent content, params GUILayoutOption[] o) { GUI.DoLabel(content); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.DoLabel(GUI.C(text)); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] o) { GUI.DoLabel(GUI.C(image)); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { GUI.DoLabel(content); }
		public static void Box(string text, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(text)); }
		public static void Box(Texture image, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(image)); }
		public static void Box(GUIContent content, params GUILayoutOption[] o) { GUI.DoBox(content); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(text)); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(image)); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(content); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(text)); }
		public static bool Button(Texture image, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(image)); }
		public static bool Button(GUIContent content, params GUILayoutOption[] o) { return GUI.DoButton(content); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(text)); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(image)); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(content, style)); }
		public static bool RepeatButton(string text, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(text)); }
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] o) { return GUI.DoButton(content); }
		public static bool RepeatButton(Texture image, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(image)); }
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(text)); }
		public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(content); }
		public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(GUI.C(image)); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.DoToggle(value, GUI.C(text)); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] o) { return GUI.DoToggle(value, content); }
		public static bool Toggle(bool value, Texture image, params GUILayoutOption[] o) { return GUI.DoToggle(value, GUI.C(image)); }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoToggle(value, GUI.C(text)); }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoToggle(value, content); }
		public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoToggle(value, GUI.C(image)); }
		public static string TextField(string text, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string PasswordField(string text, char mask, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string PasswordField(string text, char mask, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string TextArea(string text, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoField(text); }
		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] o) { return GUI.DoSlider(value, left, right); }
		public static float HorizontalSlider(float value, float left, float right, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] o) { return GUI.DoSlider(value, left, right); }
		public static float VerticalSlider(float value, float top, float bottom, params GUILayoutOption[] o) { return GUI.DoSlider(value, top, bottom); }
		public static float VerticalSlider(float value, float top, float bottom, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] o) { return GUI.DoSlider(value, top, bottom); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] o) { return GUI.DoGrid(selected, texts.Select(GUI.C).ToArray()); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoGrid(selected, texts.Select(GUI.C).ToArray()); }
		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] o) { return GUI.DoGrid(selected, contents); }
		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoGrid(selected, contents); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] o) { return GUI.DoGrid(selected, images.Select(GUI.C).ToArray()); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoGrid(selected, images.Select(GUI.C).ToArray()); }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] o) { return GUI.DoGrid(selected, texts.Select(GUI.C).ToArray()); }
		/// <summary>
		/// Spacing and the layout groups below do nothing in this stub, and every GUILayoutOption
		/// passed to these controls is ignored.
		/// </summary>
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] o) { }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(text)); }
		public static void BeginHorizontal(Texture image, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(image)); }
		public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(content); }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(text)); }
		public static void BeginVertical(Texture image, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(GUI.C(image)); }
		public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { GUI.DoBox(content); }
		public static void EndVertical() { }
		/// <summary>
		/// An area only adds an indent in this stub; its rect neither positions nor clips what is
		/// drawn inside.
		/// </summary>
		public static void BeginArea(Rect r) { GUI.Indent(1); }
		public static void BeginArea(Rect r, string text) { GUI.DoBox(GUI.C(text)); GUI.Indent(1); }
		public static void BeginArea(Rect r, Texture image) { GUI.DoBox(GUI.C(image)); GUI.Indent(1); }
		public static void BeginArea(Rect r, GUIContent content) { GUI.DoBox(content); GUI.Indent(1); }
		public static void BeginArea(Rect r, GUIStyle style) { GUI.Indent(1); }
		public static void BeginArea(Rect r, string text, GUIStyle style) { GUI.DoBox(GUI.C(text)); GUI.Indent(1); }
		public static void BeginArea(Rect r, Texture image, GUIStyle style) { GUI.DoBox(GUI.C(image)); GUI.Indent(1); }
		public static void BeginArea(Rect r, GUIContent content, GUIStyle style) { GUI.DoBox(content); GUI.Indent(1); }
		public static void EndArea() { GUI.Indent(-1); }
		public static Vector2 BeginScrollView(Vector2 scroll, params GUILayoutOption[] o) { return scroll; }
		public static Vector2 BeginScrollView(Vector2 scroll, GUIStyle style, params GUILayoutOption[] o) { return scroll; }
		public static Vector2 BeginScrollView(Vector2 scroll, bool alwaysH, bool alwaysV, params GUILayoutOption[] o) { return scroll; }
		public static Vector2 BeginScrollView(Vector2 scroll, GUIStyle h, GUIStyle v, params GUILayoutOption[] o) { return scroll; }
		public static Vector2 BeginScrollView(Vector2 scroll, bool alwaysH, bool alwaysV, GUIStyle h, GUIStyle v, GUIStyle bg, params GUILayoutOption[] o) { return scroll; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, params GUILayoutOption[] o) { GUI.DoWindow(id, func, GUI.C(text)); return r; }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] o) { GUI.DoWindow(id, func, content); return r; }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, Texture image, params GUILayoutOption[] o) { GUI.DoWindow(id, func, GUI.C(image)); return r; }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] o) { GUI.DoWindow(id, func, GUI.C(text)); return r; }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] o) { GUI.DoWindow(id, func, content); return r; }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, Texture image, GUIStyle style, params GUILayoutOption[] o) { GUI.DoWindow(id, func, GUI.C(image)); return r; }
	}
}
