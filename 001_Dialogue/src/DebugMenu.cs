/*
 * A debug overlay that persists across scenes. It opens with Ctrl+0, either in the editor or after
 * an activation phrase has been typed. Update handles the toggle keys, the FPS average and
 * per-frame screenshot capture. OnGUI draws a one-column selection grid and then calls one panel
 * method chosen by the grid index. Several panels keep lists of categories, per-category states
 * and scenes in PlayerPrefs as comma-separated strings; they re-read PlayerPrefs on every GUI pass
 * and write back on each add or remove. Other panels call the GameController, CameraController,
 * GUIController, InfoController and FightController singletons, or set Time.timeScale and
 * Time.captureFramerate directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class DebugMenu : MonoBehaviour
{
	/// <summary>
	/// The single live instance, set in Awake and exposed through get.
	/// </summary>
	private static DebugMenu instance;
	public static DebugMenu get{get{return instance;}}
	
	void Awake()
	{
		// A second copy queues its GameObject for destruction and disables itself at once, so its
		// Update and OnGUI stop before the deferred Destroy takes effect.
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			enabled = false;
		}
		else
		{
			instance = this;
			// Keeps the menu alive across scene loads, including loads started from the Scene
			// panel.
			Application.DontDestroyOnLoad(this);
		}
	}		
	
	public static bool exist { get { return instance != null; } }
	
	
	public bool isOpen { get { return draw; } }
	
	/// <summary>
	/// The order of these labels must match the case indices in the switch in DrawMenu; the grid
	/// returns a position in this array.
	/// </summary>
	private string[] menus = new string[] {
		"Activate States",
		"Test Camera",
		"Popup",
		"Scene",
		"Variables",
		"Speed",
		"Record",
		"Lanlelor"
	};
	
	private int menu = 0;
	
	/// <summary>
	/// Typed-text buffer filled by Utilities.GetKeyboardInput and searched for the activation
	/// phrase each frame.
	/// </summary>
	private string activationCode = "";
	private bool activated = false;
	
	// Variabls:
	private bool draw = false;
	
	/// <summary>
	/// accum and frames build the running FPS average over one interval; they only advance while
	/// the menu is drawn.
	/// </summary>
	private float accum = 0f;
	private int frames = 0;
	
	/// <summary>
	/// Length of one FPS averaging interval, counted down with Time.deltaTime.
	/// </summary>
	public float updateInterval = 0.5f;
	
	/// <summary>
	/// Shown until the first interval has ended.
	/// </summary>
	private string fps = "??.??";
	
	private float timeleft = 0.0f;
	
	private bool cameraFadeGUI = false;

	private bool popupCancel = false;
	
	private bool record = false;
	/// <summary>
	/// Suffix for capture file names; it counts up once per recorded frame and restarts at 0 on
	/// each run.
	/// </summary>
	private int screenNr = 0;
	
	/// <summary>
	/// Set by the "Toggle with space" checkbox in the Record panel.
	/// </summary>
	private bool recordToggleEnabled = false;
	
	public Color textColor = Color.black;
	
	
	#region Menu 
	void Update()
	{
		Utilities.GetKeyboardInput(ref activationCode, 11, true);
		
		// Once the phrase has appeared, activated stays true for the rest of the session; nothing
		// resets it.
		if(activationCode.Contains("placeholder"))
		{
			activated = true;
		}
		if(Application.isEditor  || activated) 
		{
			// Either the keypad 0 or the main-row 0 counts, but only while either Ctrl key is
			// held.
			if(Input.GetKeyDown("[0]") || Input.GetKeyDown("0"))
			{
				if(Input.GetKey("right ctrl") || Input.GetKey("left ctrl"))
				{
					draw = !draw;
				}
			}

			if(recordToggleEnabled && Input.GetKeyDown("space"))
			{
				record = !record;
				if(record)
				{
					// With captureFramerate set, game time advances a fixed 1/captureRate seconds
					// per frame regardless of real time, so each saved screenshot becomes one
					// frame of a video at that rate.
					Time.captureFramerate = captureRate;
				}
				else
				{
					Time.captureFramerate = 0;
				}
			}
		}
		
		if(draw)
		{
			timeleft -= Time.deltaTime;
	        // Time.deltaTime is already scaled, so timeScale/deltaTime gives the unscaled rate.
	        // For example, at timeScale 0.5 with 0.02 s real frames, deltaTime is 0.01 and each
	        // frame adds 50. After 25 frames accum is 1250, and fps becomes 1250/25 = "50.00".
	        accum += Time.timeScale/Time.deltaTime;
	        ++frames;
	        
	        // Interval ended - update GUI text and start new interval
	        if( timeleft <= 0.0 )
	        {
	            fps = (accum / frames).ToString("#0.00");
	            timeleft = updateInterval;
	            accum = 0f;
	            frames = 0;
	        }
		}
		
		if(record)
		{
			string path = Application.dataPath;
			// Cuts the last path segment off dataPath, so captures go next to the player's data
			// folder rather than inside it.
			path = path.Remove(path.LastIndexOf("/"), path.Length-path.LastIndexOf("/")); // Removes game name
			
			// On a macOS player, dataPath ends in the bundle's "/Contents". The first cut leaves
			// the .app bundle path and this second cut leaves the folder that holds the bundle.
			if(Application.platform == RuntimePlatform.OSXPlayer)
			{
				path = path.Remove(path.LastIndexOf("/"), path.Length-path.LastIndexOf("/")); // Removes game name
			}
			path += "/Captures";
			// Runs on every recorded frame; CreateDirectory does nothing when the folder already
			// exists.
			System.IO.Directory.CreateDirectory(path);
			Application.CaptureScreenshot(path + "/Pic" + screenNr++ + ".png");
		}
	}
	
	void OnGUI()
	{
		// Higher GUI.depth values draw behind lower ones, so other OnGUI scripts draw over this
		// menu.
		GUI.depth = 10000;
		if(draw)
		{
			DrawMenu();
			DrawFPS();
		}
	}
	
	private void DrawMenu()
	{
		GUILayout.Space(50);
		GUILayout.BeginHorizontal();
		GUILayout.Space(50);
		GUILayout.BeginVertical(Styles.get.defaultBox);
		
		// The grid is one column wide. The chosen index stays in menu between frames, so the same
		// panel reopens with the overlay.
		menu = GUILayout.SelectionGrid(menu, menus, 1, Styles.get.defaultButton);
		
		GUILayout.EndVertical();
		GUILayout.Space(5);
		
		switch(menu)
		{
		case 0: DrawCategoryMenu(); break;
		case 1: DrawCameraMenu(); break;
		case 2: DrawPopupMenu(); break;
		case 3: DrawSceneMenu(); break;
		case 4: DrawVariableMenu(); break;
		case 5: DrawSpeedMenu(); break;
		case 6: DrawRecordMenu(); break;
		case 7: DrawLanlelorMenu(); break;
		}
		
		// The selection grid and the active panel share this horizontal group, so the panel
		// appears to the right of the grid.
		GUILayout.EndHorizontal();
	}
	#endregion
	
	private void DrawFPS()
	{
		// A full-screen area with flexible space on both sides centres the FPS label horizontally
		// at the top.
		Rect position = new Rect(0, 0, Screen.width, Screen.height);
        GUILayout.BeginArea(position);
        GUILayout.BeginHorizontal();
		
        	GUILayout.FlexibleSpace();
			GUI.color = textColor;
        	GUILayout.Label("FPS: " + fps);
			GUILayout.FlexibleSpace();
			
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
	}

	/// <summary>
	/// Stripped from category and scene names. The comma matters most, because it separates entries
	/// in the stored PlayerPrefs lists.
	/// </summary>
	string[] invalidCategoryStrings = new string[] {"\n", "\t", "\\", "/", "," };
	string category = "";
	/// <summary>
	/// Remains set after the panel closes, so reopening the panel shows the same category's states
	/// again.
	/// </summary>
	string selectedCategory = "";
	
	#region Category Menu
	private void DrawCategoryMenu()
	{
		List<string> categories = new List<string>();
		
		// RemoveEmptyEntries means an absent or empty key yields an empty list rather than one
		// blank entry.
		string[] savedCategories = PlayerPrefs.GetString("DebugMenu_Categories", "").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		foreach(string s in savedCategories)
		{
			categories.Add(s);
		}

		GUILayout.BeginVertical(Styles.get.defaultBox);
			GUILayout.BeginHorizontal();
				category = GUILayout.TextField(category, Styles.get.defaultTextField, GUILayout.Width(170));
				category = Utilities.RemoveInvalidStrings(category, invalidCategoryStrings);
				GUILayout.Space(5);
					GUILayout.BeginVertical();
						GUILayout.Space(1);
						// The duplicate check runs only after a click, so an existing name is
						// silently ignored.
						if(GUILayout.Button("+", Styles.get.defaultButton, GUILayout.Width(25)) && !categories.Contains(category))
						{
							categories.Add(category);
							PlayerPrefs.SetString("DebugMenu_Categories", Utilities.ToCommaSeperatedList(categories));
						}
					GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(5);	
			
			GUILayout.Space(21);
			GUILayout.Space(10);
			GUILayout.Label("Categories:", Styles.get.defaultLabel);
			GUILayout.Space(5);
			
			categories.Sort();
			// Removal waits until the loop has finished, because removing from categories inside
			// the foreach would break its enumerator.
			string removeString = "";
			foreach(string s in categories)
			{
				GUILayout.BeginHorizontal(GUILayout.Width(200));
					if(GUILayout.Button(s, Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
					{
						selectedCategory = s;
					}
					GUILayout.Space(5);
					if(GUILayout.Button("-", Styles.get.defaultButton, GUILayout.Width(25)))
					{
						removeString = s;
					}
				GUILayout.EndHorizontal();
			}


			if(removeString != "")
			{
				categories.Remove(removeString);
				PlayerPrefs.SetString("DebugMenu_Categories", Utilities.ToCommaSeperatedList(categories));
				// Deleting a category also blanks its stored state presets, so re-adding the same
				// name starts with an empty list.
				PlayerPrefs.SetString("DebugMenu_States_"+removeString, "");
				removeString = "";
			}
			
		GUILayout.EndVertical();
		if(selectedCategory != "")
		{
			GUILayout.Space(5);	
			DrawActivateStateMenu(selectedCategory);
		}
	}
	#endregion
	
	
	/// <summary>
	/// Same as the category filter, but state names may not contain spaces either.
	/// </summary>
	string[] invalidStrings = new string[] {" ", "\n", "\t", "\\", "/", "," };
	string state = "";
	#region ActivateState Menu
	private void DrawActivateStateMenu(string category)
	{
		List<string> activateStates = new List<string>();

		string[] savedStates = PlayerPrefs.GetString("DebugMenu_States_" + category, "").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		
		
		foreach(string s in savedStates)
		{
			activateStates.Add(s);
		}
		
		GUILayout.BeginVertical(Styles.get.defaultBox);
			GUILayout.BeginHorizontal();
			state = GUILayout.TextField(state, Styles.get.defaultTextField, GUILayout.Width(170));
			state = Utilities.RemoveInvalidStrings(state, invalidStrings);
			
			// A typed "s_" prefix is stripped because the Activate and preset buttons add it
			// themselves; stored presets are kept without it.
			if(state.StartsWith("s_"))
			{
				state = state.Remove(0,2);
			}
			
			GUILayout.Space(5);
			GUILayout.BeginVertical();
			GUILayout.Space(1);
			if(GUILayout.Button("+", Styles.get.defaultButton, GUILayout.Width(25)))
			{
				if(!activateStates.Contains(state))
				{
					activateStates.Add(state);
					PlayerPrefs.SetString("DebugMenu_States_"+category, Utilities.ToCommaSeperatedList(activateStates));
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.Space(5);
			
			if(GUILayout.Button("Activate", Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
			{
				// Sends whatever is in the text field, whether or not it has been saved as a
				// preset.
				GameController.get.SendSignal("s_"+state);
			}
			
			GUILayout.Space(10);
			GUILayout.Label("Presets:", Styles.get.defaultLabel);
			GUILayout.Space(5);
			
			activateStates.Sort();
			string removeString = "";
			foreach(string s in activateStates)
			{
				GUILayout.BeginHorizontal(GUILayout.Width(200));
					if(GUILayout.Button(s, Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
					{
						GameController.get.SendSignal("s_"+s);
					}
					GUILayout.Space(5);
					if(GUILayout.Button("-", Styles.get.defaultButton, GUILayout.Width(25)))
					{
						removeString = s;
					}
				GUILayout.EndHorizontal();
			}
			
			if(removeString != "")
			{
				activateStates.Remove(removeString);
				PlayerPrefs.SetString("DebugMenu_States_"+category, Utilities.ToCommaSeperatedList(activateStates));
				removeString = "";
			}
		GUILayout.EndVertical();
	}
	#endregion
	
	/// <summary>
	/// Fade inputs are kept as text between frames and parsed on each GUI pass.
	/// </summary>
	string time = "2";
	string r = "0";
	string g = "0";
	string b = "0";
	
	#region Camera Menu
	private void DrawCameraMenu()
	{
		GUILayout.BeginVertical(Styles.get.defaultBox);
		
		GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
				GUILayout.BeginHorizontal();
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("Time:", Styles.get.defaultLabel);
					GUILayout.EndVertical();
					GUILayout.Space(5);
					time = GUILayout.TextField(time, 3, Styles.get.defaultTextField, GUILayout.Width(35));
				GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		GUILayout.Space(5);
		
		GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("R:", Styles.get.defaultLabel);
					GUILayout.EndVertical();
					GUILayout.Space(5);
					r = GUILayout.TextField(r, 5, Styles.get.defaultTextField, GUILayout.Width(60));
				GUILayout.EndHorizontal();
				
				GUILayout.Space(2);
				
				GUILayout.BeginHorizontal();
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("G:", Styles.get.defaultLabel);
					GUILayout.EndVertical();
					GUILayout.Space(5);
					g = GUILayout.TextField(g, 5, Styles.get.defaultTextField, GUILayout.Width(60));
				GUILayout.EndHorizontal();
				
				GUILayout.Space(2);
				
				GUILayout.BeginHorizontal();
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("B:", Styles.get.defaultLabel);
					GUILayout.EndVertical();
					GUILayout.Space(5);
					b = GUILayout.TextField(b, 5, Styles.get.defaultTextField, GUILayout.Width(60));
				GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		
		float fTime;
		
		// When parsing fails, TryParse leaves 0 in fTime for this pass, and the field snaps back
		// to its default text.
		if(!float.TryParse(time, NumberStyles.Float, CultureInfo.InvariantCulture, out fTime)) 
		{
			time = "2";
		}

		float fR;

		if(!float.TryParse(r, NumberStyles.Float, CultureInfo.InvariantCulture, out fR))
		{
			r = "0";
		}
		
		float fG;
		
		if(!float.TryParse(g, NumberStyles.Float, CultureInfo.InvariantCulture, out fG))
		{
			g = "0";
		}
		
		float fB;
		
		if(!float.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out fB))
		{
			b = "0";
		}
		
		// Out-of-range channels are clamped and written back into the field, e.g. "1.5" becomes
		// "1" and "-2" becomes "0".
		if(!(fR >= 0) || fR > 1)
		{
			fR = Mathf.Clamp01(fR);
			r = fR.ToString(CultureInfo.InvariantCulture);
		}
		if(!(fG >= 0) || fG > 1)
		{
			fG = Mathf.Clamp01(fG);
			g = fG.ToString(CultureInfo.InvariantCulture);
		}
		if(!(fB >= 0) || fB > 1)
		{
			fB = Mathf.Clamp01(fB);
			b = fB.ToString(CultureInfo.InvariantCulture);
		}
		
		cameraFadeGUI = GUILayout.Toggle(cameraFadeGUI, "Fade GUI");
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Fade Out", Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
		{
			// The fade target colour is built with alpha 0 and the parsed duration.
			CameraController.get.FadeOut(fTime, new Color(fR,fG,fB,0));
			
		}
		GUILayout.Space(5);
		if(GUILayout.Button("Fade In", Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
		{
			CameraController.get.FadeIn(fTime);
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(5);	
		
		if(GUILayout.Button("Toggle GUI", Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
		{
			GUIController.get.enabled = !GUIController.get.enabled;
		}
		
		if(GUILayout.Button("Clear Effects", Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
		{
			CameraController.get.ClearEffects();
		}
		
		GUILayout.EndVertical();
	}
	#endregion
	
	string popupTitle = "";
	string popupText ="";
	#region Popup Menu
	private void DrawPopupMenu()
	{
		GUILayout.BeginVertical(Styles.get.defaultBox);
		GUILayout.Label("Title:");
		
		popupTitle = GUILayout.TextField(popupTitle, Styles.get.defaultTextField, GUILayout.Width(170));
		
		GUILayout.Label("Content:");
		popupText = GUILayout.TextArea(popupText, Styles.get.defaultTextField, GUILayout.Width(170));
		GUILayout.BeginVertical();
		popupCancel = GUILayout.Toggle(popupCancel, "Cancel");
		GUILayout.EndVertical();
		
		if(GUILayout.Button("Create Popup"))
		{
			// When Cancel is unchecked, an empty label is passed to Notification.CancelButton.
			GUIController.get.ShowNotification(popupText, popupTitle, Notification.OKButton("OK"),
				Notification.CancelButton(popupCancel?"Cancel":""), null);
		}
		GUILayout.EndVertical();
	}
	#endregion
	
	string scene = "";
	#region Scene Menu
	private void DrawSceneMenu()
	{
		List<string> scenes = new List<string>();
		
		string[] sceneNames = PlayerPrefs.GetString("DebugMenu_Scenes", "").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		foreach(string s in sceneNames)
		{
			scenes.Add(s);
		}

		GUILayout.BeginVertical(Styles.get.defaultBox);
			GUILayout.BeginHorizontal();
				scene = GUILayout.TextField(scene, Styles.get.defaultTextField, GUILayout.Width(170));
				// Scene names use the same stripping as categories, keeping commas out of the
				// stored list.
				scene = Utilities.RemoveInvalidStrings(scene, invalidCategoryStrings);
				GUILayout.Space(5);
					GUILayout.BeginVertical();
						GUILayout.Space(1);
						if(GUILayout.Button("+", Styles.get.defaultButton, GUILayout.Width(25)) && !scenes.Contains(scene))
						{
							scenes.Add(scene);
							PlayerPrefs.SetString("DebugMenu_Scenes", Utilities.ToCommaSeperatedList(scenes));
						}
					GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(5);	
			
			GUILayout.Space(21);
			GUILayout.Space(10);
			GUILayout.Label("Scenes:", Styles.get.defaultLabel);
			GUILayout.Space(5);
			
			scenes.Sort();
			string removeString = "";
			foreach(string s in scenes)
			{
				GUILayout.BeginHorizontal(GUILayout.Width(200));
					if(GUILayout.Button(s, Styles.get.defaultButton, GUILayout.ExpandWidth(true)))
					{
						// Loads the scene by name; this menu survives the load because of
						// DontDestroyOnLoad in Awake.
						Application.LoadLevel(s);
					}
					GUILayout.Space(5);
					if(GUILayout.Button("-", Styles.get.defaultButton, GUILayout.Width(25)))
					{
						removeString = s;
					}
				GUILayout.EndHorizontal();
			}


			if(removeString != "")
			{
				scenes.Remove(removeString);
				PlayerPrefs.SetString("DebugMenu_Scenes", Utilities.ToCommaSeperatedList(scenes));
				removeString = "";
			}
			
		GUILayout.EndVertical();
	}
	#endregion

	string variableFilter = "";
	string currentVariable = "";
	string currentValue = "";
	#region Variable Menu
	private void DrawVariableMenu()
	{
		GUILayout.BeginVertical(Styles.get.defaultBox);
		variableFilter = GUILayout.TextField(variableFilter, GUILayout.Width(170));
		
		GUILayout.Space(15);
		
		// The variables collection is enumerated as DictionaryEntry pairs. The filter is a
		// case-sensitive substring match, and an empty filter lists every variable.
		foreach(DictionaryEntry pair in InfoController.get.variables)
		{
			if(pair.Key.ToString().Contains(variableFilter))
			{
				GUILayout.BeginHorizontal();
					// The "label" style makes the key look like plain text; clicking it copies the
					// key and value into the editing fields below.
					if(GUILayout.Button(pair.Key.ToString(), "label"))
					{
						currentVariable = pair.Key.ToString();
						currentValue = pair.Value.ToString();
					}
					
					GUILayout.Space(20);
					GUILayout.FlexibleSpace();
					
					GUILayout.Label(pair.Value.ToString());
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.Space(5);
		
		GUILayout.BeginVertical(Styles.get.defaultBox);
		GUILayout.Label("Variable:");
		currentVariable = GUILayout.TextField(currentVariable, GUILayout.Width(170));
		GUILayout.Space(5);
		GUILayout.Label("Value:");
		currentValue = GUILayout.TextField(currentValue, GUILayout.Width(170));
		GUILayout.Space(15);
		if(GUILayout.Button("Assign variable"))
		{
			float num;
			// Text that parses as a number is stored as a float, anything else as the raw string.
			// For example, "3" is stored as 3f and "yes" as "yes". The indexer either adds the key
			// or overwrites it.
			if(float.TryParse(currentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
			{
				InfoController.get.variables[currentVariable] = num;
			}
			else
			{
				InfoController.get.variables[currentVariable] = currentValue;
			}
		}
		
		GUILayout.EndVertical();
	}
	#endregion

	string speed = "1";
	#region Speed Menu
	private void DrawSpeedMenu()
	{
		GUILayout.BeginVertical(Styles.get.defaultBox);
		speed = GUILayout.TextField(speed, GUILayout.Width(170));
		GUILayout.Space(5);
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button("Set Speed"))
		{
			float result = 0;
			// Text that does not parse leaves timeScale unchanged.
			if(float.TryParse(speed, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				Time.timeScale = result;
			}
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(15);
		
		if(GUILayout.Button("Pause"))
		{
			Time.timeScale = 0f;
		}
		if(GUILayout.Button("Very Slow"))
		{
			Time.timeScale = 0.1f;
		}
		if(GUILayout.Button("Slow"))
		{
			Time.timeScale = 0.5f;
		}
		
		GUILayout.Space(10);
		
		if(GUILayout.Button("Normal"))
		{
			Time.timeScale = 1f;
		}
		GUILayout.Space(10);
		if(GUILayout.Button("Duble"))
		{
			Time.timeScale = 2f;
		}
		if(GUILayout.Button("Tripple"))
		{
			Time.timeScale = 3f;
		}
		if(GUILayout.Button("Fast"))
		{
			Time.timeScale = 5f;
		}
		if(GUILayout.Button("Very Fast"))
		{
			Time.timeScale = 10f;
		}
		GUILayout.EndVertical();
	}
	#endregion

	/// <summary>
	/// Frames per second used for recording. Only the "-" button enforces the minimum of 1.
	/// </summary>
	int captureRate = 25;
	
	#region Record Menu
	private void DrawRecordMenu()
	{
		GUILayout.BeginVertical(Styles.get.defaultBox);
		GUILayout.BeginHorizontal();
		
		GUILayout.Label(captureRate.ToString());
		
		if(GUILayout.Button("+"))
		{
			captureRate++;
		}
		
		if(GUILayout.Button("-"))
		{
			captureRate--;
			
			if(captureRate < 1)
			{
				captureRate = 1;
			}
		}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(5);
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button("Start recording"))
		{
			// The rate is applied only here or by the space toggle, so changing it mid-recording
			// has no effect until recording restarts.
			Time.captureFramerate = captureRate;
			record = true;
		}
		GUILayout.Space(5);
		if(GUILayout.Button("Stop recording"))
		{
			Time.captureFramerate = 0;
			record = false;
		}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(15);
		
		recordToggleEnabled = GUILayout.Toggle(recordToggleEnabled, "Toggle with space");
		GUILayout.EndVertical();
	}
	#endregion

	#region Lanlelor Menu
	
	private void DrawLanlelorMenu()
	{
		GUILayout.BeginVertical(Styles.get.defaultBox);
		
		if(GUILayout.Button("Win Fight"))
		{
			// Win Fight zeroes player2's health and Lose Fight zeroes player1's; the rest of the
			// outcome is left to FightController.
			FightController.get.player2.health = 0;
		}
		
		if(GUILayout.Button("Lose Fight"))
		{
			FightController.get.player1.health = 0;
		}
		
		if(GUILayout.Button("Unlock all leagues"))
		{
			// Writes one variable per GlatorianLeague.ID member name, set to 1. For example, a
			// member named X gives the variable "LeagueX completed".
			string[] leagueIDs = Enum.GetNames( typeof(GlatorianLeague.ID));
			
			foreach(string id in leagueIDs)
			{
				InfoController.get.SetVariable(string.Format("League{0} completed", id), 1);
			}
		}
		
		GUILayout.EndVertical();
	}
	
	#endregion
}
