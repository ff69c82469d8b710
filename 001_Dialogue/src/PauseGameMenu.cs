/*
 * Pressing Escape toggles pause on the linked minigame, but only while it is playing. Pausing
 * stops time, shows the menu block and mutes the master volume, and resuming undoes all three. The
 * menu offers continue, or exit, which also ends the game through ForceEndGame.
 */
using UnityEngine;

/// <summary>
/// This class manages the pause menu of a minigame and mutes the sound while paused
/// </summary>
public class PauseGameMenu : MonoBehaviour {
	/// <summary>
	/// The MiniGame object to pause
	/// </summary>
	public MiniGame game;
	
	private GUIController.GUIBlock menuBlock;
	/// <summary>
	/// Holds the master volume saved at pause and restored on resume. It starts at 1, so a restore
	/// without an earlier mute sets full volume.
	/// </summary>
	private float originalVolume = 1.0f;
	
	void Update() {
		if(game != null && Input.GetKeyDown(KeyCode.Escape)) {
			TogglePause();
		}
	}
	
	void TogglePause() {
		// When the game isn't playing, Escape does nothing, so a game that has not started or has
		// ended cannot be paused.
		if(game.playing) {
			if(game.paused) {
				Time.timeScale = 1.0f;
				game.paused = false;
				GUIController.get.CloseBlock(menuBlock);
				menuBlock = null;
			} else {
				Time.timeScale = 0.0f;
				game.paused = true;
				menuBlock = GUIController.get.ShowBlock(DrawMenu, 0.0f, true);
			}
			
			// Runs after the flip, so game.paused now says whether to mute or to restore.
			MuteSound(game.paused);
		}
	}
	
	void MuteSound(bool mute) {
		// Without an AudioController, pause still works but the sound is left untouched.
		if(AudioController.get) {
			if(mute) {
				originalVolume = AudioController.get.masterVolume;
				AudioController.get.masterVolume = 0.0f;
			} else {
				AudioController.get.masterVolume = originalVolume;
			}
		}
	}
	
	void DrawMenu(GUIController.GUIBlock me) {
		Rect layoutRect = new Rect(CameraController.get.screenWidth/2.0f - 125.0f, CameraController.get.screenHeight/2.0f - 75.0f, 250.0f, 150.0f);
		GUILayout.BeginArea(layoutRect, GUI.skin.window);
			GUIUtilities.BeginCenter();
				GUILayout.BeginVertical();
					GUIUtilities.HorizontalCentered(GUIElementType.LABEL, Local.STR["GamePaused"]);
					GUILayout.Space(10.0f);
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
		            GUIContent continueContent;
					// An empty texture name falls back to a text button showing Continue.
					if(game.continueButtonTexture != "") {
						continueContent = new GUIContent(AssetController.get.GetTexture2DByName(game.continueButtonTexture), Local.STR["Continue"]);						
					} else {
						continueContent = new GUIContent(Local.STR["Continue"], Local.STR["Continue"]);
					}
					if (GUIUtilities.Button(continueContent, Styles.get.iconButton)) {
						TogglePause();
					}
					GUILayout.Space(20.0f);
		            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Exit"]), Styles.get.iconButton)) {
						// Exit closes the menu, then TogglePause restores the time scale and
						// volume, so ForceEndGame runs with the game unpaused.
						GUIController.get.CloseBlock(me);
						TogglePause();
						game.ForceEndGame();
		            }	
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			GUIUtilities.EndCenter();
		GUILayout.EndArea();
	}
}
