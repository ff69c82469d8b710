/*
 * Registers in-game drawing callbacks with GUIController and draws name tags above conversation
 * characters. Each Show method stores the block returned by ShowBlock, so repeated Show calls do
 * not register twice, and the matching Hide closes that block and clears the field. DrawNames tags
 * each conversation agent that has a puppet, is in front of the camera and has no collider tagged
 * BlockCursor between it and the camera.
 */
using UnityEngine;

public class IngameGUI : MonoBehaviour
{
	const int screenMargin = 15;
	private static IngameGUI instance;
	public GUISkin skin;

	private GUIController.GUIBlock statsBlock;
	private GUIController.GUIBlock iconsBlock;
	private GUIController.GUIBlock namesBlock;
	
	public IngameGUI() {
	}
	
	/// <summary>
	/// Loads the component from Resources on first use and caches it; if the load finds nothing,
	/// the result is null and the load is tried again on the next access.
	/// </summary>
	public static IngameGUI get {
		get {
			if(instance == null){instance = Resources.Load<IngameGUI>("Standard/EditMode/IngameGUI");}
			return instance;
		}
	}
	
	public void ShowStats() {
		if(statsBlock == null){
			statsBlock = GUIController.get.ShowBlock(DrawStats);
		}
	}
	
	public void HideStats() {
		if(statsBlock != null){
			GUIController.get.CloseBlock(statsBlock);
			statsBlock = null;
		}
	}
	
	protected void DrawStats(GUIController.GUIBlock block) {
		Rect screenRect = Utilities.Shrink(CameraController.get.screenRect, screenMargin, screenMargin);
		if(skin) GUI.skin = skin;

		GUI.BeginGroup(screenRect);

		GUI.EndGroup();
	}

	public void ShowIcons() {
		if(iconsBlock == null){
			iconsBlock = GUIController.get.ShowBlock(DrawIcons);
		}
	}
	
	public void HideIcons() {
		if(iconsBlock != null){
			GUIController.get.CloseBlock(iconsBlock);
			iconsBlock = null;
		}
	}
	
	void DrawIcons(GUIController.GUIBlock block) {
		Rect screenRect = Utilities.Shrink(CameraController.get.screenRect, screenMargin, screenMargin);
		if(skin) GUI.skin = skin;

		GUI.BeginGroup(screenRect);

		Rect localRect = new Rect(0, 0, screenRect.width, screenRect.height);
		GUILayout.BeginArea(localRect);

		GUILayout.EndArea();

		GUI.EndGroup();
	}

	public void ShowNames() {
		if(namesBlock == null){
			namesBlock = GUIController.get.ShowBlock(DrawNames);
			namesBlock.depth = -1;
		}
	}
	
	public void HideNames() {
		if(namesBlock != null){
			GUIController.get.CloseBlock(namesBlock);
			namesBlock = null;
		}
	}
	
	void DrawNames(GUIController.GUIBlock block) {
		if(CameraController.current == null){
			Debug.Log(Time.frameCount + " current is null");
			return;
		}
		if(!CameraController.get.cutscene){
			GUI.skin = skin;
			GUIStyle style = GUIUtilities.SetWordWrap(Styles.get.nameTag, false);
			foreach(Agent agent in GameController.get.agents){
				ConversationAgent conversationAgent = agent as ConversationAgent;
				if(conversationAgent != null && conversationAgent.puppet != null){
					Bounds bounds = conversationAgent.originalBounds;
					// The anchor is the top centre of the agent's original bounds, moved to its
					// real position.
					Vector3 height = new Vector3(0, bounds.extents.y, 0);
					Vector3 position = conversationAgent.realPosition + bounds.center + height;
					Vector3 point = CameraController.current.WorldToScreenPoint(position);
					// Points with z of 0 or less are behind the camera and get no tag.
					if(point.z > 0){
						bool visible = true;
						// Casts from the tag point toward the camera for exactly the distance to
						// it, skipping the player and ignore-raycast layers; only a hit tagged
						// BlockCursor hides the tag, and other hits do not.
						Vector3 v = CameraController.get.position - position;
						Ray ray = new Ray(position, v);
						RaycastHit[] rayHits = Physics.RaycastAll(ray, v.magnitude, ~((1 << Globals.PlayerLayer) | (1 << Globals.IgnoreRaycastLayer)));
						foreach(RaycastHit hit in rayHits){
							if(hit.collider.tag == "BlockCursor") {
								visible = false;
								break;
							}
						}
						if(visible){
							// The agent's name is the key into Local.STR.
							GUIContent content = new GUIContent(Local.STR[conversationAgent.name]);
							Vector2 size = style.CalcSize(content);
							// Screen y is flipped for GUI, and the label is centred horizontally
							// and placed just above the point; e.g. point (400,300), size 80×20
							// and screen height 600 give rect (360,280,80,20).
							Rect rect = new Rect(point.x - size.x/2, Screen.height-(point.y+size.y), size.x, size.y);
							GUI.Label(rect, content, style);
						}
					}
				}
			}
		}
	}
}
