/*
 * Shows a localized fight announcement as a GUI block that starts enlarged, shrinks to normal
 * size, then fades out. Show stores the type and starts a coroutine that closes any earlier block,
 * opens a new one drawn by Draw, and sets the scale and hide times. Draw reads those times on
 * every GUI pass to interpolate the scale. Disabling the component closes the block at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class FightAnnouncement : MonoBehaviour
{
	public enum Type
	{
		NONE = 0, 
		FIRST_HIT, 
		HIT_COMBO_2, 
		HIT_COMBO_3, 
		HIT_COMBO_4, 
		HIT_COMBO_5, 
		HIT_COMBO_6, 
		HIT_COMBO_7, 
		HIT_COMBO_8, 
		HIT_COMBO_9, 
		HIT_COMBO_MAX
	}
		
	private const float BIG_SCALE = 1.8f;
	private const float SMALL_SCALE = 1f;

	private const float SHOW_BIG_DURATION = 1f;
	private const float SCALE_DURATION = 0.25f;
	private const float SHOW_SMALL_DURATION = 1f;
	private const float FADE_DURATION = 0.5f;
	public Rect guiRect;
	public TextAnchor guiAlignment;
	
	private float whenToScale;
	private float whenToHide;
	private Type type;
	private GUIController.GUIBlock block;
	private Color smallColor = Color.white;

	private void OnDisable()
	{
		Hide();
	}
	
	public void Show(Type type)
	{
		this.type = type;
		StartCoroutine(ShowBlock());
	}
		
	public void Hide()
	{
		if (block != null) {
            GUIController.get.CloseBlock(block);
			block = null;
		}
	}
	
	private IEnumerator ShowBlock()
	{			
		Hide();
		block = GUIController.get.ShowBlock(new GUIController.DrawCustomBlock(Draw));
	
		// The text holds at BIG_SCALE for 1 s, shrinks over 0.25 s, then holds for 1 s; e.g. shown
		// at t=10, shrinking starts at 11 and hiding is due at 12.25.
		whenToScale = Time.time + SHOW_BIG_DURATION;
		whenToHide = whenToScale + SCALE_DURATION + SHOW_SMALL_DURATION;
		
		yield return new WaitForSeconds(SHOW_BIG_DURATION + SCALE_DURATION + SHOW_SMALL_DURATION);
		// A later Show moves whenToHide forward, so an earlier coroutine wakes before the new
		// deadline and leaves the newer block open; e.g. Show at 10 and 10.5 gives whenToHide
		// 12.75, and the first coroutine waking at 12.25 skips the close.
		if (block != null && whenToHide < Time.time) {
			GUIController.get.CloseBlock(block, FADE_DURATION);
		}
	}

	private void Draw(GUIController.GUIBlock me)
	{
		Rect screenRect = Utilities.Scale(CameraController.get.screenRect, 0.95f);
                
		// Lerp clamps its factor to 0..1, so the scale stays 1.8 before whenToScale and 1 after
		// the shrink; halfway through (0.125 s) it is 1.4.
		float fontScale = Mathf.Lerp(BIG_SCALE, SMALL_SCALE, (Time.time-whenToScale)/SCALE_DURATION);
        
        GUIStyle smallStyle = new GUIStyle(GUI.skin.label);
		smallStyle.normal.textColor = smallColor;
        smallStyle.font = FightController.get.countdownFont;
		smallStyle.alignment = guiAlignment;

        GUI.BeginGroup(screenRect);
        // The pivot is the rect's top-right corner for LowerRight alignment and its top-left
        // corner otherwise, so scaling grows away from that corner.
        GUIUtility.ScaleAroundPivot(new Vector2(fontScale, fontScale), 
        		new Vector2(guiAlignment==TextAnchor.LowerRight ? guiRect.x+guiRect.width : guiRect.x, guiRect.y));
		// The enum name, e.g. "FIRST_HIT", is the localization key.
		GUI.Label(guiRect, Local.STR[type.ToString()], smallStyle);
        GUI.EndGroup();
	}
}
