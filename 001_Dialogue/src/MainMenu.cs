/*
 * Draws the main menu and the difficulty picker as GUI blocks, switching between them with
 * CloseBlock and ShowBlock on GUIController. OnGUI rebuilds the shared buttonStyle and paints the
 * background, and both draw methods use that style. A one-player start either continues the saved
 * tower game or, after a confirmation, erases it through the overwriteExistingSavegame flag.
 * Two-player starts reset the head-to-head tally and load the two-player showroom scene.
 */
using UnityEngine;
using System;

public class MainMenu : MonoBehaviour {
	public Texture2D backgroundTexture;
	
	private GUIStyle buttonStyle;
	/// <summary>
	/// Set only when the player confirms a new game over an existing one. StartOnePlayerGame acts
	/// on it and resets it, so the erase happens once; Back in the difficulty picker resets it too.
	/// </summary>
	private bool overwriteExistingSavegame = false;
	
	void Start() {
		GUIController.get.ShowBlock(DrawMain);
	}
	
	void OnGUI() {
		Rect r = CameraController.get.screenRect;
		
		// Rebuilt on every OnGUI call from the default skin button, with a fixed 130-pixel width
		// and centred text. DrawMain and DrawChooseDifficulty lay out their buttons with it.
		buttonStyle = new GUIStyle(GUIController.get.defaultSkin.button);
		buttonStyle.fixedWidth = 130.0f;
		buttonStyle.alignment = TextAnchor.MiddleCenter;
		
		GUI.DrawTexture(r, backgroundTexture, ScaleMode.ScaleAndCrop, true);

		// Editor-only shortcut: a 200x25 button at the left end of the bottom edge. It loads the
		// saved game with no completion callback, so the menu stays where it is.
		if(Application.isEditor) {
			Rect bottomLeftCornerRect = new Rect(0.0f, r.height - 25.0f, 200.0f, 25.0f);
		
			if(GUIUtilities.Button(bottomLeftCornerRect, "Force load auto-saved game", Styles.get.defaultButton)) {
				Storage.Execute(new StorageOperation.SimpleLoadGame(), null);
			}
		}
	}
	
	void DrawMain(GUIController.GUIBlock me) {
		// The panel is 200 wide, centred horizontally, and starts 120 above the vertical middle.
		// It is 275 tall when the Continue button shows and 240 otherwise.
		Rect layoutRect = new Rect(CameraController.get.screenWidth/2.0f - 100.0f, CameraController.get.screenHeight/2.0f - 120.0f,
			                       200.0f, InfoController.get.IsVariableSet("hasStartedOnePlayerTowerGame") ? 275 : 240);
	
		GUILayout.BeginArea(layoutRect, GUI.skin.window);
			GUIUtilities.BeginCenter();
				if(InfoController.get.IsVariableSet("hasStartedOnePlayerTowerGame")) {
		            if(GUILayout.Button(Local.STR["ContinueGame"], buttonStyle)) {
						InfoController.get.gameMode = InfoController.GameMode.ONE_PLAYER_TOWER;
						StartOnePlayerGame(me);
		            }	
			        GUILayout.Space(5.0f);
		        }
		        if(GUILayout.Button(Local.STR["NewGame"], buttonStyle)) {
					// With a tower game already started, New Game only opens a confirmation. Its
					// OK button is wired to EraseCurrentGameAndStartOnePlayerGame and its Cancel
					// button to the Back text.
					if(InfoController.get.IsVariableSet("hasStartedOnePlayerTowerGame")) {
						GUIController.get.ShowNotification(Local.STR["NewGameConfirmation"], Local.STR["NewGame"],
							Notification.OKButton(Local.STR["NewGame"], EraseCurrentGameAndStartOnePlayerGame),
							Notification.CancelButton(Local.STR["Back"])
						);					
					} else {
						InfoController.get.gameMode = InfoController.GameMode.ONE_PLAYER_TOWER;
						GUIController.get.CloseBlock(me);
						GUIController.get.ShowBlock(DrawChooseDifficulty);
					}
		        }
		        GUILayout.Space(5.0f);
			
	            // Quick play is a fight against the computer: it goes through the difficulty
	            // picker, whose start button passes player2IsAI as true.
	            if(GUILayout.Button(Local.STR["QuickPlay"], buttonStyle)) {
					InfoController.get.gameMode = InfoController.GameMode.TWO_PLAYER_FIGHT;
					GUIController.get.CloseBlock(me);
					GUIController.get.ShowBlock(DrawChooseDifficulty);
	            }
		        GUILayout.Space(5.0f);

		        // Multiplayer skips the difficulty picker and starts a human-versus-human fight
		        // straight away.
		        if(GUILayout.Button(Local.STR["Multiplayer"], buttonStyle)) {
					InfoController.get.gameMode = InfoController.GameMode.TWO_PLAYER_FIGHT;
					StartTwoPlayerGame(false, me);
		        }
		        GUILayout.Space(5.0f);

	            if(GUILayout.Button(Local.STR["Options"], buttonStyle)) {
					GUIController.get.CloseBlock(me);
					ShowRoom.ShowOptions(DrawMain);
	            }
		        GUILayout.Space(5.0f);
		        
		        if(GUILayout.Button(Local.STR["Exit"], buttonStyle)) {
		            GameController.get.QuitApplication();
		        }
			GUIUtilities.EndCenter();
		GUILayout.EndArea();
	}
	
	void DrawChooseDifficulty(GUIController.GUIBlock me) {
		Rect layoutRect = new Rect(CameraController.get.screenWidth/2.0f-100.0f, CameraController.get.screenHeight/2.0f-120.0f, 200.0f, 240.0f);
		
		// The selected difficulty button shows the pressed look: its normal and hover states
		// borrow buttonStyle's active and onActive states.
		GUIStyle selectedButtonStyle = new GUIStyle(buttonStyle);
		selectedButtonStyle.normal = buttonStyle.active;
		selectedButtonStyle.hover = buttonStyle.onActive;
		
		GUILayout.BeginArea(layoutRect, GUI.skin.window);
			GUIUtilities.BeginCenter();
				// One button per Difficulty enum value, in declaration order. The value matching
				// the profile's fightDifficulty is drawn with the selected style.
				foreach(InfoController.Difficulty d in Enum.GetValues(typeof(InfoController.Difficulty))) {
					GUIStyle thisButtonStyle = (PlayerProfileController.get.currentProfile.fightDifficulty != d) ? buttonStyle : selectedButtonStyle;
						
					GUIUtilities.BeginCenter();
						string difficultyName = d.ToString();
			            // The localisation key is the enum name in title case: NORMAL becomes the
			            // key Difficulty_Normal.
			            if(GUILayout.Button(Local.STR["Difficulty_" + char.ToUpper(difficultyName[0]) + difficultyName.Substring(1).ToLower()], thisButtonStyle)) {
					        PlayerProfileController.get.currentProfile.fightDifficulty = d;
							// The choice is stored on the profile and copied into InfoController,
							// so the two hold the same value.
							InfoController.get.fightDifficulty = PlayerProfileController.get.currentProfile.fightDifficulty;
			            }	
					GUIUtilities.EndCenter();
			        	GUILayout.Space(5.0f);
				}
				GUILayout.Space(5.0f);
				GUILayout.BeginHorizontal();
		        GUILayout.FlexibleSpace();
		        if(GUILayout.Button(Local.STR["ClickToStart"], buttonStyle)) {
					// The game mode was set by whichever main-menu button opened this screen. One
					// player marks the tower game as started, so the main menu offers Continue
					// from then on.
					if(InfoController.get.gameMode == InfoController.GameMode.ONE_PLAYER_TOWER) {
						InfoController.get.SetVariable("hasStartedOnePlayerTowerGame");
						StartOnePlayerGame(me);
					} else if(InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT) {
						StartTwoPlayerGame(true, me);
					}
		        }
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
		        GUILayout.Space(5.0f);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				DrawBackButton(me);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			GUIUtilities.EndCenter();
		GUILayout.EndArea();
	}
	
	void DrawBackButton(GUIController.GUIBlock caller) {
		if(GUILayout.Button(Local.STR["Back"], buttonStyle)) {
			overwriteExistingSavegame = false;
			GUIController.get.CloseBlock(caller);
			GUIController.get.ShowBlock(DrawMain);
		}
	}
	
	/// <summary>
	/// Runs from the confirmation's OK button. It clears all GUI blocks, then shows the difficulty
	/// picker. The save data itself is only wiped later, in StartOnePlayerGame, through the flag.
	/// </summary>
	void EraseCurrentGameAndStartOnePlayerGame() {
		overwriteExistingSavegame = true;
		InfoController.get.gameMode = InfoController.GameMode.ONE_PLAYER_TOWER;
		GUIController.get.Clear();
		GUIController.get.ShowBlock(DrawChooseDifficulty);
	}
	
	void StartOnePlayerGame(GUIController.GUIBlock caller) {
		// Wipes storageDataDefaults, then sets the started flag again after the clear so the fresh
		// game still counts as started.
		if(overwriteExistingSavegame) {
			GameController.get.storageDataDefaults.Clear();
			InfoController.get.SetVariable("hasStartedOnePlayerTowerGame");
			overwriteExistingSavegame = false;
		}

		// One-player tower games always pit the player against the computer, and the game
		// continues in the next scene in build order.
		InfoController.get.player2IsAI = true;
		GUIController.get.CloseBlock(caller);
		LevelLoader.get.Load(Application.loadedLevel + 1);	
	}
	
	void StartTwoPlayerGame(bool player2IsAI, GUIController.GUIBlock caller) {
		InfoController.get.player2IsAI = player2IsAI;
		// A human opponent pins the difficulty to NORMAL, whatever the profile has chosen.
		if(!player2IsAI) {
			InfoController.get.fightDifficulty = InfoController.Difficulty.NORMAL;
		}
		// The win and loss tally is reset on every two-player start, both against the computer and
		// against a human.
		PlayerProfileController.get.currentProfile.twoPlayerGamesWon = 0;
		PlayerProfileController.get.currentProfile.twoPlayerGamesLost = 0;
		GUIController.get.CloseBlock(caller);
		
		Debug.Log(InfoController.get.gameMode+" ai: "+InfoController.get.player2IsAI+" diff: "+InfoController.get.fightDifficulty);
		
		LevelLoader.get.Load(Scene.VulcShowroomTwoPlayers);
	}
}
