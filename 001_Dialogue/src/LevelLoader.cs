using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
	// References
	public Font font;								// The default font
	public float fadeDuration;						// Duration of a fade in or a fade out
	public Texture2D defaultBackground;				// The default background
	
	// Private members to which you should not get or set
	private static LevelLoader instance;
	private string levelName = "";
	private int levelIndex = -1;
	private int previousLevelIndex = -1;
	private bool loading;							// Indicating whether a new level is currently being loaded
	private bool fading;							// Indicating whether the current level is currently fading
	private Texture2D background;					// The current background
	private float originalMasterVolume = 1.0f;		// The original master volume
	private bool stopFade;							// The fade-out will be disabled when true
	private bool drawLoadingScreen;					// The loading screen will be visible when true
	
	// Public properties to which you are allowed to (read-only) get and set
	public bool isLoading
	{
		get
		{
			return loading;
		}
	}
	public bool isFading
	{
		get
		{
			return fading;
		}
	}
	public static LevelLoader get
	{
		get
		{
			if (instance == null)
			{
				// Create a new instance (should only happen when testing a scene separately, because scenes are usually loaded from another scene)
				instance = (Instantiate(Resources.Load("Standard/Instantiated/LevelLoader", typeof(LevelLoader)))) as LevelLoader;
				// Prevents LevelLoader from being destroyed when a new level is being loaded
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}

	// Public member functions
	/// <summary>
	/// Start a new stage with asynchronous loading by name of that stage (NOT supported in Juice Box, use Load(Scene scene) instead)
	/// Some mod tools might rely on this function to work, it has been deprecated (i.e. NOT removed) for backwards compatibility
	/// To be remembered: there are two notions of the word "level": a Unity "level" (i.e. a Unity scene) and a "level" in the gameplay (a game scene)
	/// One gameplay level (game scene) consists of multiple Unity levels (i.e. Unity scenes), which represent the individual parts of that level (game scene)
	/// Unity levels are loaded by index or by name (index is 0 based). Game levels are loaded using the Scene enum.
	/// </summary>
	/// <param name="levelName">The name of the Unity level (NOT the gameplay level/game scene)</param>
	public void Load(string levelName)
	{
		Load(levelName, null);
	}
	/// <summary>
	/// Start a new stage with asynchronous loading by name of that stage (Usage (obviously) NOT supported in Juice Box, use Load(Scene scene) instead)
	/// Some mod tools might rely on this function to work, it has been deprecated (i.e. NOT removed) for backwards compatibility
	/// Other than with the above Load(), this Load function specifies which background to use, again for backwards compatibility with other mod tools
	/// To be remembered: there are two notions of the word "level": a Unity "level" (i.e. a Unity scene) and a "level" in the gameplay (a game scene)
	/// One gameplay level (game scene) consists of multiple Unity levels (i.e. Unity scenes), which represent the individual parts of that level (game scene)
	/// Unity levels are loaded by index or by name (index is 0 based). Game levels are loaded using the Scene enum.
	/// </summary>
	/// <param name="levelName">The name of the Unity level (NOT the gameplay level/game scene)</param>
	/// <param name="background">The background that should be used until the next level is finished loading</param>
	public void Load(string levelName, Texture2D background)
	{
		// Check if we have a valid Unity level
		if (levelName != "")
		{
			// Get the level name and reset the level index
			this.levelName = levelName;
			this.levelIndex = -1;
			this.background = background;
			
			// Call the Load coroutine
			StartCoroutine(DoLoad());
		}
		else
		{
			Debug.LogError("Cannot load a level without a level name");
		}
	}
	/// <summary>
	/// Starts a new stage with asynchronous loading by name of that stage
	/// </summary>
	/// <param name="level">The Unity levels should be enlisted in the Scene enum, the corresponding name is used</param>
	public void Load(Scene level)
	{
		// This will call the Load(string levelName) function, but will add a check
		// when we are in the first scene (since we cannot load LevelLoader in that scene)
		if(level == Scene.None)
		{
			// The first scene cannot be loaded this way, an error is logged instead
			Load("");
		}
		else
		{
			Load(level.ToString());
		}
	}
	
	// These functions indirectly call the Load coroutine
	/// <summary>
	/// Starts a new stage with asynchronous loading by index of that stage
	/// </summary>
	/// <param name="levelIndex">The index of the Unity level that should be loaded</param>
	public void Load(int levelIndex)
	{
		Load(levelIndex, background);	// this.background will be null if not started via another Load function (that's how the background parameter is optional)
	}
	public void Load(int levelIndex, Texture2D background)
	{
		// Valid level index?
		if (levelIndex > -1 && levelIndex < Application.levelCount)
		{
			// Get the level index
			this.levelName = "";
			this.levelIndex = levelIndex;
			this.background = background;
			
			// Call the Load coroutine
			StartCoroutine(DoLoad());
		}
		else
		{
			Debug.LogError("Cannot load a level when the level index is out of bounds: " + levelIndex);
		}
	}
	
	// Loads the previously loaded level
	public void LoadPreviously()
	{
		if(previousLevelIndex != -1)
		{
			Load(previousLevelIndex);
		}
		else
		{
			Debug.LogWarning("No previous level has been loaded");
		}
	}
	
	// A coroutine is a function that is used to maintain state, in this case the incrementation of the progress and bool checks
	// The loading is not asynchronous, because Juice Box does not support it
	private IEnumerator DoLoad()
	{
		// Only one load at a time (a second fade-out would keep the lowered volume as the original)
		if (loading)
			yield break;
		
		// We are loading
		loading = true;
		
		// if present, play the exitLevel animation of the current soundtrack
		// start a coroutine and wait for it to finish
		Soundtrack soundtrack = FindObjectOfType(typeof(Soundtrack)) as Soundtrack;
		if (soundtrack != null)			
		{
			yield return StartCoroutine(soundtrack.PlayExtro());
		}

		// Show the loading screen
		this.drawLoadingScreen = true;
		
		// Pause the game and stop the fade if we are still fading
		Time.timeScale = 0;
		stopFade = true;
		yield return 0;	// Update the GUI
		
		// Fade out
		stopFade = false;
		yield return StartCoroutine("Fade", FadeType.FADE_OUT);
		
		// Set the timeScale to 1, so the game is not paused (otherwise part of LevelLoader is still paused)
		Time.timeScale = 1;
		
		// Do it!
		this.previousLevelIndex = Application.loadedLevel;
		if(this.levelName != "")
		{
			Application.LoadLevel(this.levelName);
		}
		else
		{
			Application.LoadLevel(this.levelIndex);
		}
		yield return 0;
	}
	
	public void SetBackground(Texture2D background)
	{
		this.background = background;
	}

	private void OnLevelWasLoaded(int index)
	{
		// We are not loading anymore
		loading = false;
		
		// Do not draw the loading screen anymore
		drawLoadingScreen = false;
		background = null;
		
		// Stop any fade that is still running
		StopCoroutine("Fade");
		
		// Fade in
		StartCoroutine("Fade", FadeType.FADE_IN);
	}
	
	private IEnumerator Fade(FadeType fadeType)
	{
		// We are fading now (this way a new fade-out will not be started)
		fading = true;
		
		// Set the original master volume
		if (fadeType == FadeType.FADE_OUT)
		{
			originalMasterVolume = AudioController.get.masterVolume;
		}
		
		// Get the fade duration and the time that has passed since we started fading
		float fadeDuration = this.fadeDuration;
		float startFadeRealTime = Time.realtimeSinceStartup;
		
		// Get the starting master volume and the master volume that should be achieved when we are fading
		float startFadeVolume = AudioController.get.masterVolume;
		float endFadeVolume = fadeType == FadeType.FADE_IN ? originalMasterVolume : 0f;	// 0f is silent, originalMasterVolume is the master volume of the new level
		
		// Loop until time has exceeded fade end time
		float fadeElapsedTime;
		while (true)
		{
			fadeElapsedTime = Time.realtimeSinceStartup - startFadeRealTime;

			// Lerp more to gradually fade
			// If fadeDuration is 0 (or smaller), endFadeVolume will always be achieved (even when start volume has not)
			AudioController.get.masterVolume = fadeDuration > 0 ? Mathf.Lerp(startFadeVolume, endFadeVolume, fadeElapsedTime / fadeDuration) : endFadeVolume; // Lerps [0 - 1] !

			// The fade is over or we should stop this coroutine
			if (fadeElapsedTime > fadeDuration || stopFade)
			{
				// Explicitly achieve the endFadeVolume (i.e. do not lerp)
				AudioController.get.masterVolume = endFadeVolume;
				break;
			}
			
			// This coroutine will stop here and wait for the next update
			yield return 0;
		}
		
		// No longer fading
		fading = false;
	}
	
	// GUI stuff
	public void OnGUI()
	{
		if (drawLoadingScreen)
		{
			// The screen rect (which is square in Juice Box)
			Rect screenRect = CameraController.get.screenRect;
			
			// Place the loading screen behind everything
			GUI.depth = -101;
			
			// Create a temporary label skin
			GUIStyle skin = new GUIStyle(GUI.skin.label);
			skin.font = font;
			
			// The background and loader are located in the screen rect
			GUI.BeginGroup(screenRect);
			
			// Fit background to square screen and area-fill it
			GUI.DrawTexture(CameraController.get.normalizedScreenRect, defaultBackground, ScaleMode.ScaleAndCrop);
			
			// Optionally draw another background
			if (background)
			{
				// Fit background inside the square screen
				GUI.DrawTexture(CameraController.get.normalizedScreenRect, background, ScaleMode.ScaleToFit);
			}

			// Begin drawing the GUI
			GUILayout.BeginArea(CameraController.get.normalizedScreenRect);
			
			// Draw a loading text
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Local.STR["Loading"] + "...", GUIUtilities.SetStretchWidthHeight(skin, false, false));
			GUILayout.Space(15);
			GUILayout.EndHorizontal();
			GUILayout.Space(10);
			
			// End drawing the background and loader
			GUILayout.EndArea();

			// End the GUI
			GUI.EndGroup();
		}
	}
}
