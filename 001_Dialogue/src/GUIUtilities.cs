/*
 * Static helpers for Unity's immediate-mode GUI, meant to be called from OnGUI code. The style
 * setters each copy the given GUIStyle with its copy constructor and change one aspect, so the
 * caller's style is left as it was; GetMaxWidth and DrawTooltip use this to measure with a
 * non-wrapping copy. The layout helpers wrap GUILayout groups in flexible spaces and must be
 * opened and closed in matching pairs within one pass. All Button overloads end in one method that
 * draws with GUI or GUILayout and plays a click sound through AudioController. The fit and ratio
 * helpers turn texture and screen sizes into rects, matrices and scale factors.
 */
using UnityEngine;

public static class GUIUtilities
{
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined text color.
	public static GUIStyle SetTextColor(GUIStyle original, Color color) {
		// Copying leaves the original untouched; all eight states are set so the text keeps this
		// colour on hover, press, focus and in the toggled-on states.
		GUIStyle style = new GUIStyle(original);
		style.normal.textColor = color;
		style.hover.textColor = color;
		style.active.textColor = color;
		style.focused.textColor = color;
		style.onNormal.textColor = color;
		style.onHover.textColor = color;
		style.onActive.textColor = color;
		style.onFocused.textColor = color;
		return style;
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined alignment.
	public static GUIStyle SetAlignment(GUIStyle original, TextAnchor newAlignment) {
		GUIStyle style = new GUIStyle(original);
		style.alignment = newAlignment;
		return style;
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined word wrap setting.
	public static GUIStyle SetWordWrap(GUIStyle original, bool wrap) {
		// Passes the original clipping through, so only word wrap changes.
		return SetWrapAndClip(original, wrap, original.clipping);
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined word wrap and clipping settings.
	public static GUIStyle SetWrapAndClip(GUIStyle original, bool wrap, TextClipping clipping) {
		GUIStyle style = new GUIStyle(original);
		style.wordWrap = wrap;
		style.clipping = clipping;
		return style;
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined fixed width and height.
	public static GUIStyle SetFixedWidthHeight(GUIStyle original, float width, float height) {
		GUIStyle style = new GUIStyle(original);
		style.fixedWidth = width;
		style.fixedHeight = height;
		return style;
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined stretch width and height.
	public static GUIStyle SetStretchWidthHeight(GUIStyle original, bool width, bool height) {
		GUIStyle style = new GUIStyle(original);
		style.stretchWidth = width;
		style.stretchHeight = height;
		return style;
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the defined padding (all sides).
	public static GUIStyle SetPadding(GUIStyle original, Vector4 padding) {
		GUIStyle style = new GUIStyle(original);
		// Components map as x left, y right, z top, w bottom, not in clockwise order; the int cast
		// drops fractions toward zero, e.g. 2.9 becomes 2.
		style.padding.left = (int)padding.x;
		style.padding.right = (int)padding.y;
		style.padding.top = (int)padding.z;
		style.padding.bottom = (int)padding.w;
		return style;
	}
	
	// Modifies an existing GUIStyle in order to return a new GUIStyle with the added padding (all sides).
	public static GUIStyle ModifyPadding(GUIStyle original, Vector4 padding) {
		GUIStyle style = new GUIStyle(original);
		// Adds to the existing padding in the same x/y/z/w order as SetPadding; negative
		// components shrink it.
		style.padding.left += (int)padding.x;
		style.padding.right += (int)padding.y;
		style.padding.top += (int)padding.z;
		style.padding.bottom += (int)padding.w;
		return style;
	}

	// Returns a rect that would center the texture inside the given screen rect
	public static Rect CenterScreenRect(Texture texture, Rect screenRect) {
		// Only the texture's size and the screen rect's size are used, so the result is relative
		// to the screen rect's origin.
		Rect textureRect = new Rect(0, 0, texture.width, texture.height);
		return CenterScreenRect(textureRect, screenRect.width, screenRect.height);
	}

	// Returns the rect that would center itself inside the given screen size
	public static Rect CenterScreenRect(Rect rect, float screenWidth, float screenHeight) {
		// Example: a rect 100 wide in an 800 wide screen gets x = 350; a rect larger than the
		// screen gets a negative offset and overhangs both sides equally.
		rect.x = (screenWidth - rect.width) / 2;
		rect.y = (screenHeight - rect.height) / 2;
		return rect;
	}
	
	// Returns the rect that would center itself inside the given screen rect
	public static Rect CenterScreenRect(Rect rect, Rect screen) {
		// As in the overload above, screen.x and screen.y are ignored.
		rect.x = (screen.width - rect.width) / 2;
		rect.y = (screen.height - rect.height) / 2;
		return rect;
	}

	// Returns a rect that would make the texture fit inside the given screen rect. If fullscreen is true it will
	// return a rect that will cover all of the screen.
	public static Rect FitScreenRect(Texture texture, Rect screenRect, bool fullscreen) {
		float fitWidth, fitHeight;
		// The smaller ratio is the limiting side, so the whole texture fits with its aspect kept.
		// Example: texture 1600×400 in 800×600 gives ratios 0.5 and 1.5, takes the width branch,
		// and fits at 800×200; texture 400×400 gives 2 and 1.5 and fits at 600×600.
		float widthRatio = screenRect.width / texture.width;
		float heightRatio = screenRect.height / texture.height;
		if(widthRatio < heightRatio){
			fitWidth = screenRect.width;
			fitHeight = fitWidth * ((float)texture.height/(float)texture.width);
		} else {
			fitHeight = screenRect.height;
			fitWidth = fitHeight * ((float)texture.width/(float)texture.height);
		}
		// Without fullscreen the texture is never enlarged: in the 400×400 example the fitted
		// 600×600 exceeds the native size, so 400×400 is returned; with fullscreen the enlarged
		// fit is kept.
		if(!fullscreen){
			if(fitWidth > texture.width || fitHeight > texture.height){
				fitWidth = texture.width;
				fitHeight = texture.height;
			} 
		}
		return new Rect(0, 0, fitWidth, fitHeight);
	}
	
	// Returns a matrix that would transform the screenAreaRect to the fitted screen rect, i.e. make the given texture fit inside the 
	// screenAreaRect. If fullscreen is true it will return a matrix that will make the texture cover all of the screenAreaRect.
	public static Matrix4x4 FitScreenMatrix(Texture texture, Rect screenAreaRect, bool fullscreen) {
		// Fits into a zero-origin copy of the area, scales uniformly by fitted width over texture
		// width, then adds the centring offset to the area's origin. Example: area
		// (100,50,800,600), texture 400×400, fullscreen: fit 600×600, scale 1.5, centred offset
		// (100,0), translation (200,50).
		Rect areaRect = new Rect(0,0,screenAreaRect.width, screenAreaRect.height);
		Rect fitRect = FitScreenRect(texture, areaRect, fullscreen);
		float fitScale = fitRect.width / texture.width;
		Vector3 fitScreenScale = new Vector3(fitScale, fitScale, 1);
		Rect fitCenteredRect = CenterScreenRect(fitRect, areaRect.width, areaRect.height);
		Vector3 fitScreenPosition = new Vector3(screenAreaRect.x + fitCenteredRect.x, screenAreaRect.y + fitCenteredRect.y, 0);
		Quaternion fitScreenRotation = Quaternion.Euler(0, 0, 0);
		return Matrix4x4.TRS(fitScreenPosition, fitScreenRotation, fitScreenScale);
	}

	// Draws a progress bar in the specified rect with the values: complete, bar (image), background (image).
	public static void DrawProgressBar(Rect r, float value, Texture2D bar, Texture2D background, GUIStyle style) {
			// Defaults to a bar that grows from the left edge.
			DrawProgressBar(r, value, bar, background, style, ProgressBarAlignment.LEFT);
	}
	
	/// <summary>
	/// Draws the background box over the whole rect, then the bar on top; value is the filled
	/// fraction of the width and is used as given, so it is expected in 0 to 1.
	/// </summary>
	public static void DrawProgressBar(Rect r, float value, Texture2D bar, Texture2D background, GUIStyle style, ProgressBarAlignment alignment) {

		// The caller's style is changed in place rather than copied; afterwards its normal
		// background is the bar texture, or this background texture if the bar was too narrow to
		// draw.
		style.normal.background = background;
		
		GUI.Box(r, "", style);
		
		float available = r.width * value;

		// Shifts the bar so it ends at the right edge, e.g. width 200 and value 0.25 give
		// available 50 and x moved right by 150.
		if(alignment == ProgressBarAlignment.RIGHT)
			r.x += r.width-available;

		r.width = available;

		// The bar is drawn only when wider than 4 pixels and is then inset by 1 pixel per side, so
		// the background shows as a frame; e.g. width 200 at value 0.01 gives 2 pixels and no bar.
		if(r.xMax - r.xMin > 4){
			r.xMin += 1;
			r.xMax -= 1;
			r.yMin += 1;
			r.yMax -= 1;
			
			style.normal.background = bar;
			GUI.Box(r, "", style);
		}
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from top and bottom.
	public static bool VerticalCentered(GUIElementType elementType, string label, params GUILayoutOption[] layoutOptions) {
		// The overloads without a style pass null, which makes CenteredButton use the default
		// button or label style.
		return VerticalCentered(elementType, new GUIContent(label), (GUIStyle)null, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from top and bottom.
	public static bool VerticalCentered(GUIElementType elementType, string label, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return VerticalCentered(elementType, new GUIContent(label), style, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from top and bottom.
	public static bool VerticalCentered(GUIElementType elementType, GUIContent content, params GUILayoutOption[] layoutOptions) {
		return VerticalCentered(elementType, content, (GUIStyle)null, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from top and bottom.
	public static bool VerticalCentered(GUIElementType elementType, GUIContent content, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return CenteredButton(content, style, false, elementType, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from left and right.
	public static bool HorizontalCentered(GUIElementType elementType, string label, params GUILayoutOption[] layoutOptions) {
		return HorizontalCentered(elementType, new GUIContent(label), (GUIStyle)null, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from left and right.
	public static bool HorizontalCentered(GUIElementType elementType, string label, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return HorizontalCentered(elementType, new GUIContent(label), style, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from left and right.
	public static bool HorizontalCentered(GUIElementType elementType, GUIContent content, params GUILayoutOption[] layoutOptions) {
		return HorizontalCentered(elementType, content, (GUIStyle)null, layoutOptions);
	}
	
	// Wrapper for a standard GUI "button" where there is a spacer (FlexibleSpace) from left and right.
	public static bool HorizontalCentered(GUIElementType elementType, GUIContent content, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return CenteredButton(content, style, true, elementType, layoutOptions);
	}
	
	/// <summary>
	/// Places the element between two flexible spaces inside a horizontal or vertical group, which
	/// centres it along that axis. Returns true only for a clicked button or a held repeat button;
	/// a label always gives false.
	/// </summary>
	private static bool CenteredButton(GUIContent content, GUIStyle style, bool horizontal, GUIElementType elementType, params GUILayoutOption[] layoutOptions) {
		bool returnBool = false;
		if (horizontal)
			GUILayout.BeginHorizontal();
		else
			GUILayout.BeginVertical();
		
		GUILayout.FlexibleSpace();
		
		switch (elementType) {
		case GUIElementType.BUTTON:
			if (style == null) {
				if(Button(content, layoutOptions)) {
					// Button already plays CLICK_BUTTON on a click, so a centred button plays both
					// that sound and CLICK_PAPER.
					AudioController.get.Play(SoundEffect.CLICK_PAPER);
					returnBool = true;
				}
			}
			else {
				if(Button(content, style, layoutOptions)) {
					AudioController.get.Play(SoundEffect.CLICK_PAPER);
					returnBool = true;
				}
			}
			break;
			
		// A repeat button returns true on every frame it is held and plays no sound.
		case GUIElementType.REPEAT_BUTTON:
			if (style == null) {
				if(GUILayout.RepeatButton(content, layoutOptions))
					returnBool = true;
			}
			else {
				if(GUILayout.RepeatButton(content, style, layoutOptions))
					returnBool = true;
			}
			break;
			
		case GUIElementType.LABEL:
			// Labels are drawn without the layout options.
			if (style != null)
				GUILayout.Label(content, style);
			else
				GUILayout.Label(content);
			break;
		}
		
		GUILayout.FlexibleSpace();
		
		// Must close the same group type opened above; a mismatched Begin/End pair makes GUILayout
		// report an error.
		if (horizontal)
			GUILayout.EndHorizontal();
		else
			GUILayout.EndVertical();
		
		return returnBool;
	}

	public static float FloatField(float fValue, params GUILayoutOption[] options)
	{
		return FloatField(fValue, GUI.skin.textField, options);
	}

	public static float FloatField(float fValue, GUIStyle style, params GUILayoutOption[] options)
	{
		// The value is shown and parsed with the invariant culture, so the decimal separator is
		// always a dot whatever the system locale.
		string sValue = GUILayout.TextField(fValue.ToString(System.Globalization.CultureInfo.InvariantCulture), style, options);
		float previousValue = fValue;
		// If the text does not parse, such as "abc" or a lone "-", the previous value is returned,
		// and the next frame shows that number again in place of the typed text.
		if (!float.TryParse(
			sValue, 
			System.Globalization.NumberStyles.AllowLeadingSign |
			System.Globalization.NumberStyles.Float, 
			System.Globalization.CultureInfo.InvariantCulture, 
		out fValue)) fValue = previousValue;
		return fValue;
	}
	
	// Returns true if the current event is a keydown event and the key is equal to the key specified in the
	// Options class, based on the key binding specified by the string.
	public static bool Hotkey(string key) {
		// True only when the binding is down per Options, the current event is a key-down and the
		// GUI is enabled; Use marks the event as used, so controls handled later in the same pass
		// do not also react to it.
		if(Options.GetKeyDown(key) && Event.current.type == EventType.keyDown && GUI.enabled){
			Event.current.Use();
			return true;
		}
		return false;
	}

	// returns true if the current event is a keydown event and the key is equal to the key specified.
	public static bool HotkeyRaw(string key) {
		// Takes a Unity key name directly and does not use up the event, so several checks on the
		// same key can all return true.
		if(Input.GetKeyDown(key) && Event.current.type == EventType.keyDown && GUI.enabled){
			return true;
		}
		return false;
	}
	
	// Wrapper for GUILayout.BeginHorizontal/Vertical with flexible spaces. Begin and End MUST be called in pairs.
	
	public static void BeginCenter() {
		// Opens a horizontal group and then a vertical one, each led by flexible space; EndCenter
		// closes them in reverse order, which centres the content on both axes.
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
	}
	
	// Wrapper for GUILayout.EndHorizontal/Vertical with flexible spaces. Begin and End MUST be called in pairs.
	public static void EndCenter() {
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
	
	// Returns the maximum width of all listed strings (when drawn with the given style).
	public static float GetMaxWidth(string[] labels, GUIStyle style) {
		// An empty array gives a width of 0.
		GUIContent[] contentList = new GUIContent[labels.Length];
		for(int i = 0; i < labels.Length; i++){contentList[i] = new GUIContent(labels[i]);}
		return GetMaxWidth(contentList, style);
	}
	
	// Returns the maximum width of all listed strings (when drawn with the given style).
	public static float GetMaxWidth(GUIContent[] contentList, GUIStyle style) {
		float maxWidth = 0;
		foreach(GUIContent content in contentList){
			// Measures with a non-wrapping copy so CalcSize returns the single-line width; a new
			// copy is made for each entry.
			float width = SetWordWrap(style, false).CalcSize(content).x;
			maxWidth = maxWidth > width ? maxWidth : width;
		}
		return maxWidth;
	}
	
	/// <summary>
	/// Draws the tooltip next to the mouse. An empty string draws nothing; the width is the
	/// single-line width capped at 260 pixels, and the height is calculated at that width using the
	/// style's own wrap setting.
	/// </summary>
	public static void DrawTooltip(string tooltip, GUIStyle style) {
		if(tooltip != ""){
			Vector2 cursorSize = Vector2.zero;
			// The tooltip is offset by the cursor icon's size so it does not cover the cursor;
			// with no controller or no icon the offset is zero.
			if(MouseController.exist && MouseController.get.currentCursor.icon != null){
				cursorSize = new Vector2(MouseController.get.currentCursor.icon.width, MouseController.get.currentCursor.icon.height);
			}
			GUIContent content = new GUIContent(tooltip);
			float width = Mathf.Min(260f, SetWordWrap(style, false).CalcSize(content).x);
			float height = style.CalcHeight(content, width);
			Vector3 mousePosition = Input.mousePosition;
			// Input.mousePosition counts y from the bottom and GUI counts from the top, so y is
			// flipped.
			Vector2 guiPosition = new Vector2(mousePosition.x, Screen.height - Input.mousePosition.y);
			Vector3 position = guiPosition;
			// Placements are tried in the order below-right, above-right, below-left, above-left,
			// and nothing is drawn if none fits. Example: with the mouse at x 1900 on a 1920 wide
			// screen, width 200 and a 32 pixel cursor, 1900+32+200 exceeds 1920, so the left-side
			// placements are tried next.
			if(position.x + cursorSize.x + width < Screen.width && position.y + cursorSize.y + height < Screen.height){
				Rect rect = new Rect(position.x + cursorSize.x, position.y + cursorSize.y, width, height);
				GUI.Label(rect, content, style);
			} else if(position.x + cursorSize.x + width < Screen.width && position.y - height > 0){
				Rect rect = new Rect(position.x + cursorSize.x, position.y - height, width, height);
				GUI.Label(rect, content, style);
			} else if(position.x - width > 0 && position.y + cursorSize.y + height < Screen.height){
				Rect rect = new Rect(position.x - width, position.y + cursorSize.y, width, height);
				GUI.Label(rect, content, style);
			} else if(position.x - width > 0 && position.y - height > 0){
				Rect rect = new Rect(position.x - width, position.y - height, width, height);
				GUI.Label(rect, content, style);
			}
		}
	}

	public static void ApplyMouseScroll(ref Vector2 scroll) {
		// Applied only on Repaint, so the wheel is counted once per frame even though OnGUI runs
		// for several events; wheel up gives a positive axis, and 0.1 moves the scroll up by 10
		// pixels.
		if(Event.current.type == EventType.Repaint)
			scroll.y -= Input.GetAxis("Mouse ScrollWheel") * Globals.mouseScrollSpeed;
	}
	
	// Uses this scripts utility methods to make some playful sounds while passing on the drawing work to the standard methods.
	public static bool Button(string label, params GUILayoutOption[] layoutOptions) {
		// Every overload ends in the Rect? overload; those without a style use GUI.skin.button.
		return GUIUtilities.Button(new GUIContent(label), GUI.skin.button, layoutOptions);
	}
	
	public static bool Button(string label, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return GUIUtilities.Button(new GUIContent(label), style, layoutOptions);
	}
	
	public static bool Button(Texture image, params GUILayoutOption[] layoutOptions) {
		return GUIUtilities.Button(new GUIContent(image), GUI.skin.button, layoutOptions);
	}
	
	public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return GUIUtilities.Button(new GUIContent(image), style, layoutOptions);
	}
	
	public static bool Button(GUIContent content, params GUILayoutOption[] layoutOptions) {
		return GUIUtilities.Button(content, GUI.skin.button, layoutOptions);
	}

	public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		return GUIUtilities.Button(null, content, style, layoutOptions);
	}
	
	public static bool Button(Rect rect, string label, GUIStyle style) {
		return Button(rect, new GUIContent(label), style);
	}
	
	public static bool Button(Rect rect, Texture image, GUIStyle style) {
		return Button(rect, new GUIContent(image), style);
	}
	
	public static bool Button(Rect? rect, GUIContent content, GUIStyle style, params GUILayoutOption[] layoutOptions) {
		// With a null rect the button is laid out with GUILayout and the options; with a rect it
		// is drawn there with GUI.Button and the options are ignored. A click plays CLICK_BUTTON.
		bool returnBool = rect != null ? GUI.Button((Rect)rect, content, style) : GUILayout.Button(content, style, layoutOptions);
		if(returnBool)
			AudioController.get.Play(SoundEffect.CLICK_BUTTON);
		return returnBool;
	}
	
	public static void BeginFlash(params bool[] conditions)
	{
		// Tints only when every condition is true; with no arguments it always tints.
		foreach(bool condition in conditions){if(!condition) return;}
		// The multiplier swings between 0.75 and 1.0 and back once per second of real time, so it
		// keeps pulsing when time scale is zero; the current alpha is kept.
		Color flashColor = Color.white * (Mathf.PingPong(Time.realtimeSinceStartup * 0.5f, 0.25f) + 0.75f);
		flashColor.a = GUI.color.a;
		GUI.color = flashColor;
	}
	
	public static void EndFlash()
	{
		// Resets the colour to white while keeping the alpha, so any tint set before BeginFlash is
		// lost as well.
		Color flashColor = Color.white;
		flashColor.a = GUI.color.a;
		GUI.color = flashColor;
	}

	public static string LabeledTextField(string label, string text, params GUILayoutOption[] options) {
		return LabeledTextField(label, text, GUI.skin.label, GUI.skin.textField, false, options);
	}
	
	public static string LabeledTextField(string label, string text, bool masked, params GUILayoutOption[] options) {
		return LabeledTextField(label, text, GUI.skin.label, GUI.skin.textField, masked, options);
	}
	
	public static string LabeledTextField(string label, string text, GUIStyle labelStyle, GUIStyle textFieldStyle, params GUILayoutOption[] options) {
		return LabeledTextField(label, text, labelStyle, textFieldStyle, false, options);
	}
	
	public static string LabeledTextField(string label, string text, GUIStyle labelStyle, GUIStyle textFieldStyle, bool masked, params GUILayoutOption[] options) {
		// The label is drawn beside or above the field, depending on the enclosing layout group.
		GUILayout.Label(label, labelStyle);
		return masked ? MaskedTextField(text, textFieldStyle, options) : GUILayout.TextField(text, textFieldStyle, options);
	}
	
	public static string MaskedTextField(string text, params GUILayoutOption[] options) {
		return MaskedTextField(text, GUI.skin.textField, options);
	}
	
	public static string MaskedTextField(string text, GUIStyle style, params GUILayoutOption[] options) {
		// The field shows one asterisk per character, and only a change in length is carried back
		// to the real text: a shorter field cuts characters off the end, and a longer one appends
		// what was typed past the old length. Example: "abc" shows "***", typing d gives "***d",
		// and the result is "abcd".
		string maskedPass = new string('*', text.Length);
		string newMaskedPass = GUILayout.TextField(maskedPass, style, options);
		if(text.Length != newMaskedPass.Length) {
			if(newMaskedPass.Length < maskedPass.Length){
				text = text.Substring(0, newMaskedPass.Length);
			} else { // newMaskedPass.Length > maskedPass.Length
				text += newMaskedPass.Substring(text.Length);
			}
		}
		return text;
	}

	public static Rect ClampToRatio(Rect original, float ratio) {
		// Scales position and size by the same factor, e.g. ratio 2 turns (10,20,30,40) into
		// (20,40,60,80).
		return new Rect(original.xMin * ratio, original.yMin * ratio, original.width * ratio, original.height * ratio);
	}
	
	public static Rect ClampToWebPlayerRatio(Rect original) {
		float ratio = GetClampedToWebPlayerRatio();
		return new Rect(original.xMin * ratio, original.yMin * ratio, original.width * ratio, original.height * ratio);
	}
	
	public static float GetClampedToWebPlayerRatio() {
		// Uses a 750×500 reference; the smaller ratio is chosen so a rect laid out for that size
		// still fits on screen. Example: 1500×800 gives 2 and 1.6, so 1.6.
		float widthRacio = CameraController.get.screenWidth / Globals.webPlayerScreenWidth;
		float heightRacio = CameraController.get.screenHeight / Globals.webPlayerScreenHeight;
		return (heightRacio < widthRacio) ? heightRacio : widthRacio;
	}
}
