/*
 * Shows a controls tutorial: a centred background with offensive moves on its left half and
 * defensive moves on its right, each a key image beside a localised label. The kick and back-flip
 * fire rows show a locked image instead when player one can't use those moves. Pressing the
 * continue button or Escape only sets a flag. The next Update then closes the block and loads
 * exitToScene.
 */
using UnityEngine;

public class ShowTutorial : MonoBehaviour {
	
	/// <summary>
	/// Static, so one value is shared by all instances and stays between scene loads. It defaults
	/// to the fight arena.
	/// </summary>
	public static Scene exitToScene = Scene.FightArena;
	
    public Texture2D backgroundTexture;
    public Texture2D buttonTexture;
	public Texture2D keysLightAttack;
	public Texture2D keysHeavyAttack;
	public Texture2D keysThornax;
	public Texture2D keysKick;
	public Texture2D keysLocked;
	public Texture2D keysBlock;
	public Texture2D keysDodge;
	public Texture2D keysHeal;
	public Texture2D keysTaunt;
	public Texture2D keysFlipFire;
	public Font warnock32;
	public Font warnock20;

    private GUIController.GUIBlock block;
	/// <summary>
	/// Set inside the GUI callback and acted on in Update, so the block is closed and the level
	/// loaded outside of GUI drawing.
	/// </summary>
	private bool load = false;
	
	void Start() {
		block = GUIController.get.ShowBlock(DrawTutorial);
    }
    
	void Update() {
		if(load) {
			// Cleared first, so the block close and level load are issued only once per request.
			load = false;
			GUIController.get.CloseBlock(block);
			LevelLoader.get.Load(exitToScene);
		}
	}
	
	void DrawTutorial(GUIController.GUIBlock me) {
        Rect screenRect = CameraController.get.screenRect;
		
	    GUIContent continueContent = new GUIContent(buttonTexture, Local.STR["Continue"]);
	    // The button's size is measured from the iconButton style for the continue texture. It is
	    // needed to place the button further down.
	    Vector2 size = Styles.get.iconButton.CalcSize(continueContent); ;
		// The background is drawn at its native pixel size and centred. A 1024x768 texture on a
		// 1280x720 screen starts at (128, -24). The half sizes use integer division.
		Rect tutorialRect = new Rect(screenRect.width/2.0f - backgroundTexture.width/2, screenRect.height/2.0f - backgroundTexture.height/2, backgroundTexture.width, backgroundTexture.height);
		
		GUI.DrawTexture(tutorialRect, backgroundTexture, ScaleMode.ScaleToFit, true);
		
		Rect fullArea = tutorialRect;
		// The two half areas are relative to fullArea, because GUILayout areas nest. The right
		// half starts at half the background width.
		Rect leftArea = new Rect(0.0f, 0.0f, tutorialRect.width * 0.5f, tutorialRect.height);
		Rect rightArea = new Rect(tutorialRect.width * 0.5f, 0.0f, tutorialRect.width * 0.5f, tutorialRect.height);
		
		// Plain styles with only a font set, no background or padding: 32 for the titles and 20
		// for the labels.
		GUIStyle titleStyle = new GUIStyle();
		GUIStyle labelStyle = new GUIStyle();
		titleStyle.font = warnock32;
		labelStyle.font = warnock20;
		
		GUILayout.BeginArea(fullArea);
		
		GUILayout.BeginArea(leftArea);

		GUILayout.Space(30.0f);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Local.STR["OffensiveTitle"], titleStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(40.0f);
		
		GUILayout.BeginHorizontal();
		// Each row is indented 100 pixels within its half, with 20 pixels between the key image
		// and its text.
		GUILayout.Space(100.0f);
		GUILayout.Label(keysLightAttack);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["LightAttack"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.Space(60.0f);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		GUILayout.Label(keysHeavyAttack);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["HeavyAttack"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
			
		GUILayout.Space(60.0f);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		GUILayout.Label(keysThornax);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["ShootThornax"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
			
		GUILayout.Space(60.0f);		
			
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		// The kick row depends on player1.canKick. Otherwise it shows keysLocked with the
		// LockedMove text.
		if(InfoController.get.player1.canKick) {
			GUILayout.Label(keysKick);
			GUILayout.Space(20.0f);
			GUILayout.Label(Local.STR["Kick"], labelStyle);
		} else {
			GUILayout.Label(keysLocked);
			GUILayout.Space(20.0f);
			GUILayout.Label(Local.STR["LockedMove"], labelStyle);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
			
		GUILayout.Space(60.0f);

		// This empty label adds one text line of height at the bottom of the left column.
		GUILayout.Label("", labelStyle);
		
		GUILayout.EndArea();
		GUILayout.BeginArea(rightArea);

		GUILayout.Space(30.0f);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Local.STR["DefensiveTitle"], titleStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(40.0f);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		GUILayout.Label(keysBlock);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["Block"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.Space(60.0f);		
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		GUILayout.Label(keysDodge);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["Dodge"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(60.0f);		
					
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		GUILayout.Label(keysHeal);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["Heal"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(60.0f);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		GUILayout.Label(keysTaunt);
		GUILayout.Space(20.0f);
		GUILayout.Label(Local.STR["Taunt"], labelStyle);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
			
		GUILayout.Space(60.0f);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(100.0f);
		// The back-flip fire row follows the same locked rule, keyed on player1.canBackroll.
		if(InfoController.get.player1.canBackroll) {
			GUILayout.Label(keysFlipFire);
			GUILayout.Space(20.0f);
			GUILayout.Label(Local.STR["BackFlipFire"], labelStyle);
		} else {
			GUILayout.Label(keysLocked);
			GUILayout.Space(20.0f);
			GUILayout.Label(Local.STR["LockedMove"], labelStyle);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
				
		GUILayout.EndArea();
		
		GUILayout.EndArea();
		
		// The button sits 200 pixels left of centre, with its bottom 60 pixels above the
		// background's lower edge. On a 1280x720 screen with a 768-high background and a 100x50
		// button: x = (1280-100)/2-200 = 390 and y = 360+384-50-60 = 634.
		Rect buttonRect = new Rect((screenRect.width-size.x)/2.0f-200.0f, screenRect.height/2.0f + tutorialRect.height/2.0f - size.y - 60.0f, size.x, size.y);
		
		// Escape is read with Input.GetKeyDown inside the GUI callback. Both paths only set load
		// and leave the rest to Update.
		if(GUI.Button(buttonRect, continueContent, Styles.get.iconButton) || Input.GetKeyDown(KeyCode.Escape)) {
			load = true;
		}
	}
}
