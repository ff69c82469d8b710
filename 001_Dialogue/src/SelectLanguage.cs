/*
 * Shows a full-screen, centred row of flag buttons, one per available language. Picking a flag
 * switches the language and loads the next scene. If the HIDE_DEVELOP_WARNING license flag is set
 * and German is already current, the screen is skipped at start.
 */
using UnityEngine;

public class SelectLanguage : MonoBehaviour {
	public GUISkin skin;
	
	private Vector2 languageScroll = Vector2.zero;
	
	void Start() {
		if(LicenseInformation.get.GetFlag((int)LicenseInformation.SpecialFeatures.HIDE_DEVELOP_WARNING) && LocalizationController.currentLanguage == "German") {
			LevelLoader.get.Load(Application.loadedLevel + 1);
		}
	}

	void OnGUI() {
		// A null skin leaves the current GUI skin in place.
		if(skin != null) {
			GUI.skin = skin;
		}
		
		Rect layoutRect = new Rect(0f, 0f, CameraController.get.screenWidth, CameraController.get.screenHeight);

		GUILayout.BeginArea(layoutRect);
			GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
			
				GUILayout.BeginHorizontal();
					DrawLanguageSelection();
				GUILayout.EndHorizontal();
	
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		GUILayout.EndArea();

	}
	
	void DrawLanguageSelection() {
		// Copied on every draw, so setting each language's flag textures never changes the shared
		// languageButton style.
		GUIStyle flagButtonStyle = new GUIStyle(Styles.get.languageButton);
		
		// The scroll view is as wide as the screen, so a long row of flags scrolls. languageScroll
		// keeps the offset between frames.
		languageScroll = GUILayout.BeginScrollView(languageScroll, GUILayout.Width(CameraController.get.screenWidth));
		
		GUILayout.BeginHorizontal();

		// The flexible spaces on both sides centre the flags when they fit.
		GUILayout.FlexibleSpace();
		foreach(string l in LocalizationController.get.languages) {
			// The one style object is refilled for each language just before its button is drawn,
			// so every button shows its own flag.
			flagButtonStyle.normal.background = LocalizationController.get.GetTexture2DByName("flagNormal", l);
			flagButtonStyle.active.background = LocalizationController.get.GetTexture2DByName("flagActive", l);
			flagButtonStyle.hover.background = LocalizationController.get.GetTexture2DByName("flagHover", l);
			
			if(GUIUtilities.Button("", flagButtonStyle)) {
				LocalizationController.get.ChangeLanguage(l);
				LevelLoader.get.Load(Application.loadedLevel + 1);
			}
			GUILayout.Space(20f);		
		}
		GUILayout.FlexibleSpace();

		GUILayout.EndHorizontal();
		
		GUILayout.Space(5f);
		GUILayout.EndScrollView();
	}
}
