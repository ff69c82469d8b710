using UnityEngine;
using Microsoft.Win32;

public class LicensePrompt : MonoBehaviour
{
	#region constants
	
	private const int BUTTON_WIDTH = 70;
	private const int WINDOW_WIDTH = 250;
	
	#endregion
	
	#region indentifiers

	public Texture2D backgroundImage;
	public GUIStyle layout;
	
	#endregion
	
	#region variables
	
	private WindowID windowID = WindowID.NONE; // do not change (use NONE for silent mode)
	private WindowID oldWindowID = WindowID.PROMPT;
	private Rect[] windowAreas = new Rect[]{ new Rect(), new Rect(), new Rect() };
	private string[] windowTitles;
	private string key;
	private string oldKey = null;
	private string statusMessage = "";
	
	private enum WindowID
	{
		NONE, PROMPT, ERROR
	}
	
	#endregion
	
	#region engine methods
	
    void Start() {
		windowTitles = new string[] { "", Local.STR[ "LicenseKey" ], Local.STR[ "Error" ] };
		// Android, iPhone and Flasher platforms don't need validation
		if ( Application.platform == RuntimePlatform.OSXEditor ||
		     Application.platform == RuntimePlatform.OSXPlayer ||
		     Application.platform == RuntimePlatform.WindowsPlayer )
		{
			// load last entered license (required to resume an incomplete mission)
			string lastEnteredLicense = GetPlayerPrefsLicense();
			
			// initalize key and oldKey
			oldKey = lastEnteredLicense;
			key = lastEnteredLicense;

			// set key
			LicenseInformation.get.SetKey( key.Trim().Replace( "-", "" ) );
			
			// decode the license - if not valid we have to show our window
			KeyValidator.DecodeKey( LicenseInformation.get );
			
			// validate license (validation errors get by-passed, as validation will run again in ValidateKey())
			ValidateKey( key );
			
			// if license file doesn't exist or is wrong: show window to prompt for a new license key
			if ( windowID != WindowID.NONE )
			{
				windowID = WindowID.PROMPT;
				key = "";
			}
		}
		
		else
			LevelLoader.get.Load( Application.loadedLevel + 1 );
    }

	void OnGUI () {
		// static background (the case that pops up if license is invalid)
		if ( backgroundImage )
			GUI.DrawTexture( CameraController.get.screenRect, backgroundImage, ScaleMode.ScaleToFit );
		
		GUIStyle noBackground = new GUIStyle( GUI.skin.window );
		noBackground.onNormal.background = null; // gets rid of title bar
		Rect newRect = GUILayout.Window( (int) windowID, windowAreas[ (int) windowID ], DoWindow, windowTitles[ (int) windowID ], noBackground );
		if ( newRect.width != windowAreas[ (int) windowID ].width || newRect.height != windowAreas[ (int) windowID ].height )
			windowAreas[ (int) windowID ] = GUIUtilities.CenterScreenRect( newRect, Screen.width, Screen.height );
		
		GUI.FocusWindow( (int) windowID );
		GUI.FocusControl( "EnterKeyPrompt" );
	}
	#endregion

	#region subfunctions
	
	// create window code
	void DoWindow( int id )
	{
		switch ( (WindowID) id )
		{
		case WindowID.PROMPT:
			DrawPromptWindow();
			break;
		case WindowID.ERROR:
			DrawErrorWindow();
			break;
		}
	}
	
	void DrawPromptWindow()
	{
		GUILayout.BeginVertical( layout );	
		
		// Set the label "enter product key" to all languages incase user wants to use a different language
		string currentLang = LocalizationController.currentLanguage;
		foreach( string language in LocalizationController.get.languages )
		{
			LocalizationController.currentLanguage = language;
			GUILayout.Label( Local.STR[ "EnterKeyPrompt" ] + ":" );
		}
		
		LocalizationController.currentLanguage = currentLang;				
		
		// Resume text insert in the current language
		GUI.SetNextControlName ("EnterKeyPrompt");
		key = GUILayout.TextField( key ).ToUpper();
		if ( key != oldKey )
			oldKey = key;
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if ( GUIUtilities.Button( Local.STR[ "OK" ], GUILayout.Width( BUTTON_WIDTH ), GUILayout.ExpandWidth( true ) )
		    || GUIUtilities.HotkeyRaw( "enter" ) || GUIUtilities.HotkeyRaw( "return" ) )
		    ValidateKey( key );
		if ( GUIUtilities.Button( Local.STR[ "Quit" ], GUILayout.Width( BUTTON_WIDTH ), GUILayout.ExpandWidth( true ) ) )
			GameController.get.QuitApplication();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}
	
	void DrawErrorWindow()
	{
		GUILayout.Space( 4 );
		GUILayout.Label( statusMessage + "." );
		GUILayout.FlexibleSpace();
		GUILayout.Label(Local.STR[ "LicenseSupport" ] + ".");
		GUILayout.Label( "" );
		GUILayout.BeginHorizontal();
		if ( GUIUtilities.Button( Local.STR[ "OK" ], GUILayout.Width( BUTTON_WIDTH ), GUILayout.ExpandWidth( true ) )
		    || GUIUtilities.HotkeyRaw( "enter" ) || GUIUtilities.HotkeyRaw( "return" ) || GUIUtilities.HotkeyRaw( "escape" ) )
			windowID = WindowID.PROMPT;
		GUILayout.EndHorizontal();
	}
	
	#endregion
	
	#region engine methods
	
	/* Test if key is correct */
	void ValidateKey( string newKey )
	{
		LicenseInformation.get.SetKey(  newKey.Replace( "-", "" ).Replace( " ", "" ) );
		ProcessStatus status = KeyValidator.DecodeKey( LicenseInformation.get );
		if ( status.state == ProcessState.SUCCESS )
			status = KeyValidator.Validate( LicenseInformation.get );
		
		if ( status.state == ProcessState.SUCCESS )
		{
			windowID = WindowID.NONE;
			
			// only save key if it's different from what we had before
			if ( ( Application.platform == RuntimePlatform.OSXEditor
			     || Application.platform == RuntimePlatform.OSXPlayer
			     || Application.platform == RuntimePlatform.WindowsPlayer )
			     && newKey != GetPlayerPrefsLicense() )
				PlayerPrefs.SetString( "GCLatinLicence", newKey );

			// Automatically set language based on serial number 
			if( LicenseInformation.get.GetFlag( 1 ) )
			{
				LocalizationController.get.ChangeLanguage( "German" );
			}

			LevelLoader.get.Load( Application.loadedLevel + 1 );
		}
		else
		{
			windowID = WindowID.ERROR;
			statusMessage = status.description;
		}
	}
	
	/* Load a key from PlayerPrefs  - enable support on Windows & Mac */
	private string GetPlayerPrefsLicense()
	{
		string license = PlayerPrefs.GetString( "GCLatinLicence" );
		if ( license == "" ) // widen support to old 1.0 registry key in Windows
		{
			if ( Application.platform == RuntimePlatform.WindowsPlayer )
				license = (string) Registry.GetValue( 
					"HKEY_LOCAL_MACHINE\\SOFTWARE\\Example Studio\\Global Conflicts - Latin America",
					"GCLatinLicence",
					"" ) ?? "";
		}
		return license;
	}
	
	/* Save key to PlayerPrefs */
	public static void SetPlayerPrefsLicense( string license )
	{
		PlayerPrefs.SetString( "GCLatinLicence", license );
	}
	
	void ErrorLabel( string errorMessage )
	{
		Color oldColor = GUI.color;
		GUI.color = Color.red;
        GUILayout.Label( errorMessage );
		GUI.color = oldColor;
	}
	#endregion
}
