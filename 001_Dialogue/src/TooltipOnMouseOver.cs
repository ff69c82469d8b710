using UnityEngine;

/// <summary>
/// This script shows the tooltip GUI while the mouse is over the object.
/// </summary>
public class TooltipOnMouseOver : MonoBehaviour
{
	private bool drawTooltip = false;
	
	//Tooltip string
	public string tooltipString = "";
	
	void OnMouseEnter()
	{
		drawTooltip = !GUIController.get.waitingForUser && !LevelLoader.get.isLoading && tooltipString != "";
	}
	
	void OnMouseExit()
	{
		drawTooltip = false;
	}
	
	void OnGUI()
	{
		if (drawTooltip)
		{
			//Set the skin if a default skin exists,
			//Otherwise, use it with current skin
			GUI.skin = GUIController.get.defaultSkin != null ? GUIController.get.defaultSkin : GUI.skin;
			
			//Draw the tooltip
			GUIUtilities.DrawTooltip(Local.STR[tooltipString], Styles.get.tooltip);
		}
	}
}
