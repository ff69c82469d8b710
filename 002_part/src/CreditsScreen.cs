using UnityEngine;

public class CreditsScreen : MonoBehaviour {
    public TextAsset credits; // The credits TextAsset file for this component to read
    public Font font; // The font to use on the credits screen
    public float speed = 20; // How fast the credits screen should scroll by

    private Vector2 creditsScroll = Vector2.zero; // The current scroll position of the credits screen

    void OnGUI() {
        // Set up default credits label style
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        if(font) {
            labelStyle.font = font;
        }

        // Get all the credits lines
        string[] lines = credits.text.Split('\n');

        // Set up the screen area to fill
        GUI.BeginGroup(CameraController.get.screenRect);
        GUILayout.BeginArea(CameraController.get.normalizedScreenRect);

        // Apply wheel scroll to credits if scrolled
        GUIUtilities.ApplyMouseScroll(ref creditsScroll);
        // Begin credits scrolling area
        creditsScroll = GUILayout.BeginScrollView(creditsScroll, Styles.get.noHorizontalScroll, Styles.get.noVerticalScroll);

        // Add space at the top so that credits begins at "the bottom"
        // of the screen and fill up the screen (slowly)
        GUILayout.Space(CameraController.get.screenRect.height);
        // Go over all the lines
        for(int i = 0; i < lines.Length; i++) {
            string line = lines[i].Trim();
            // Start drawing line horizontally
            GUILayout.BeginHorizontal();
            // Make sure the line is centered
            GUILayout.FlexibleSpace();
            // If the line is a picture...
            if(line.StartsWith("Pic:")) {
                // ..remove the "Pic:" part of the line..
                line = line.Remove(0, 4).Trim();
                // ..and if the texture exists...
                if(AssetController.get.HasTexture2D(line)) {
                    // ..draw the picture...
                    GUILayout.Box(new GUIContent(AssetController.get.GetTexture2DByName(line)), Styles.get.none);
                } else { // ..otherwise..
                    Debug.LogWarning(string.Format("No texture with the name {0} found in AssetController", line), this);
                }
            } else { // ..otherwise, it is just a text line, just draw the label normally
                GUILayout.Label(line, labelStyle);
            }
            // Make sure the line is centered
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
        // Keep adding space under the credit lines too, so that the credits fill the whole screen
        GUILayout.Space(CameraController.get.screenRect.height);
        GUILayout.EndScrollView();

        // End the area
        GUILayout.EndArea();
        // And end the group
        GUI.EndGroup();
    }

    void Awake() {
        // Start credits scroll at 0, 0
        creditsScroll = Vector2.zero;
    }

    void Update() {
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || 
           Input.GetKeyDown("escape") || Input.GetKeyDown("space") || Input.GetKeyDown("return") || Input.GetKeyDown("enter")) {
            // Disable the credits and load previous scene
            // if any of these buttons are pressed
            LevelLoader.get.LoadPreviously();
            enabled = false;
        }

        // Scroll credit screen upwards
        creditsScroll.y += Time.deltaTime * speed;
    }
}
