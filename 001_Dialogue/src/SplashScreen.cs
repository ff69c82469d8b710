/*
 * Shows a full-screen background with a pulsing prompt through a GUIController block. On any key
 * press it closes the block and loads the next scene by build index. Update computes the text
 * color each frame, and Draw, called back by the block, uses it.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	public Texture2D backgroundTexture;
	public Texture2D textBackground;

	public Color textColorBright;
	public Color textColorDark;

	public float textPositionY;
	public Font font;

	GUIController.GUIBlock block;
	Color textColor;
	float colorValue;

	public float textFlashSpeed = 1.0f;

	void Start()
	{
		block = GUIController.get.ShowBlock(this.Draw, 0);
		colorValue = 0;
	}

	void Update()
	{
		if(Input.anyKeyDown)
		{
			GUIController.get.CloseBlock(block, 0);
			LevelLoader.get.Load(Application.loadedLevel + 1);
		}

		textFlashSpeed = Mathf.Max(1, textFlashSpeed);
		// PingPong runs between 0 and 1/speed, so scaling by speed gives 0..1 and colorValue stays
		// in 0.5..1. Example: speed 2 at 0.25 s gives 0.75.
		colorValue = 0.5f + 0.5f * Mathf.PingPong(Time.time, 1 / textFlashSpeed) * textFlashSpeed;

		textColor = textColorBright * colorValue + textColorDark * (1 - colorValue);
	}

	void Draw(GUIController.GUIBlock me)
	{
		var cameraRect = CameraController.get.screenRect;
	
		var guiSkin = new GUIStyle(GUI.skin.label);
		guiSkin.font = font;
		guiSkin.normal.textColor = textColor;

		var content = new GUIContent(Local.STR["ClickToStart"]);

		var guiSize = guiSkin.CalcSize(content);
		var buttonRect = new Rect((cameraRect.width-guiSize.x) / 2.0f, textPositionY, guiSize.x, guiSize.y);

		// background
		GUI.DrawTexture(cameraRect, backgroundTexture, ScaleMode.ScaleAndCrop, true);

		// text background
		var borderSize = 10;
		// With a border of 10, the box is 20 wider and 12 taller than the text and starts 4 above
		// it.
		var tBkgRect = new Rect(
			buttonRect.x - borderSize, buttonRect.y - (borderSize - 4) + 2, 
			buttonRect.width + 2*borderSize, buttonRect.height + 2*(borderSize - 4)
		);
		GUI.DrawTexture(tBkgRect, textBackground, ScaleMode.StretchToFill, true);

		GUI.color = textColor;
		GUI.Label(buttonRect, content, guiSkin);
		GUI.color = Color.white;
	}
}
