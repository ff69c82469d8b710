/*
 * Shows a window that captures a new key binding. A KeyReader is started in the constructor; on
 * each event while the window is enabled, the last key read and the held Shift, Ctrl and Alt keys
 * are shown as a combined label. On a repaint, escape closes the window without changes, and any
 * other key is written to the binding set before closing. Close disables the window, removes its
 * block and stops the reader.
 */
using UnityEngine;

public class KeyInputWindow : GUIController.BaseWindow
{
	private KeyReader keyReader;
	private KeyBindingSet keyBindings;
	
	private string bindingToChange = "";
	private string newKey = "";
	
	private bool shift = false;
	private bool ctrl = false;
	private bool alt = false;
	
	public KeyInputWindow( string title, KeyBindingSet keyBindings, string bindingToChange ) : base( title ) {
		keyReader = KeyReader.Start();
		this.keyBindings = keyBindings;
		this.bindingToChange = bindingToChange;
	}
	
	protected override void DoWindow (int windowID) {
		// Input is refreshed only while enabled, so after Close the label keeps the last values.
		if(enabled){
			newKey = keyReader.lastKey;
			
			shift = Input.GetKey("left shift") || Input.GetKey("right shift");
			ctrl = Input.GetKey("left ctrl") || Input.GetKey("right ctrl");
			alt = Input.GetKey("left alt") || Input.GetKey("right alt");
		}
		
		float windowWidth = CameraController.get.screenWidth * .3f;
		GUILayout.BeginVertical(GUILayout.Width(windowWidth));
		
		GUILayout.Space(Styles.get.popupWindow.border.top);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		string newKeyName = "";
		newKeyName += shift ? "Shift + " : "";
		newKeyName += ctrl ? "Ctrl + " : "";
		newKeyName += alt ? "Alt + " : "";
		// Escape shows only the modifier prefixes.
		newKeyName += newKey == "escape" ? "" : newKey;
		
		GUILayout.Label(newKeyName);
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		// Acts once per frame on Repaint; the enabled check stops a second apply after Close, and
		// an empty key keeps the window waiting.
		if(Event.current.type == EventType.Repaint && enabled){
			if(newKey == "escape"){
				Close();
			} else if(newKey != "") {
				
				keyBindings.ChangeKeyBinding( bindingToChange, newKey, shift, ctrl, alt );
				
				Close();
			}
		}
	}
	
	protected void Close(){
		// Disabled first so any later event this frame neither reads input nor applies the binding
		// again.
		enabled = false;
		GUIController.get.CloseBlock( this );
		keyReader.Close();
	}
}
