/*
 * Previews a column of common GUI controls twice, side by side in window-styled rows: first with
 * whatever skin is current, then with the assigned skin, so the two looks can be compared.
 */
using UnityEngine;

public class GUITest : MonoBehaviour {
	public GUISkin skin;
	
	/// <summary>
	/// Both panels share these values, so changing a control in one panel also changes its twin in
	/// the other.
	/// </summary>
	bool b1 = false;
	bool b2 = false;
	float hoz = 0.0f;
	float ver = 0.0f;
	string s1 = "";
	string s2 = "";
	Vector2 scroll = Vector2.zero;
	
	void OnGUI()
	{
		GUILayout.BeginArea(Utilities.Scale(CameraController.get.screenRect,0.9f));
		
		GUILayout.BeginHorizontal();
		GUILayout.BeginHorizontal(GUI.skin.window);
	
	
		DrawGUI();
		DrawGUI2();

		GUILayout.EndHorizontal();
		
		GUILayout.Space(25);
		// With no skin assigned, the second panel keeps the current skin and looks like the first.
		if(skin)
		{
			GUI.skin = skin;
		}
		
		GUILayout.BeginHorizontal(GUI.skin.window);
		
		
		DrawGUI();
		DrawGUI2();
		
		GUILayout.EndHorizontal();

		GUILayout.EndHorizontal();
		
		
		GUILayout.EndArea();
	}
	
	void DrawGUI()
	{
		GUILayout.BeginVertical();
		
		GUILayout.Label("Label",GUILayout.Width(100));
		GUILayout.Space(5);
		GUILayout.Button("Button",GUILayout.Width(100));
		GUILayout.Space(5);
		b1 = GUILayout.Toggle(b1,"Toggle 1", GUI.skin.button,GUILayout.Width(100));
		GUILayout.Space(5);
		b2 = GUILayout.Toggle(b2,"Toggle 2",GUILayout.Width(100));
		GUILayout.Space(5);
		s1 = GUILayout.TextField(s1,GUILayout.Width(100));
		GUILayout.Space(5);
		s2 = GUILayout.TextArea(s2,GUILayout.Width(100), GUILayout.Height(100));
		GUILayout.Space(5);
		GUILayout.Box("Box",GUILayout.Width(100), GUILayout.Height(100));	
		
		GUILayout.EndVertical();
	}
	
	void DrawGUI2()
	{
		GUILayout.BeginVertical();
		GUILayout.BeginVertical(GUI.skin.box,GUILayout.Width(150));
		scroll = GUILayout.BeginScrollView(scroll, GUILayout.Width(150), GUILayout.Height(150));
		// The 300 high and 600 wide spacers are larger than the 150 by 150 view, so both
		// scrollbars appear.
		GUILayout.Space(300);
		GUILayout.BeginHorizontal();
		GUILayout.Space(600);
		GUILayout.Label(" ");
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.Space(25);
		hoz = GUILayout.HorizontalSlider(hoz,0.0f,1.0f,GUILayout.Width(100));
		GUILayout.Space(5);
		ver = GUILayout.VerticalSlider(ver,0.0f,1.0f,GUILayout.Height(100));
		
		GUILayout.EndVertical();

	}
}
