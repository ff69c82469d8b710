using UnityEngine;

public class ChooseGlatorian : MonoBehaviour
{
	/// <summary>The glatorian to select when clicked</summary>
	public GlatorianID glatorianID = GlatorianID.Gresh;
	
		
	
	private void OnMouseDown() 
	{
		if (!GUIController.get.waitingForUser && !collider.isTrigger)
		{
			// Sets the glatorian to the new choosen one...
			PlayerProfileController.get.currentProfile.SetAvatar(glatorianID);

			// Signals that a new glatorian has been chosen and that the display of the show room
			// glatorians should reset and start on the chosen glatorian.
			GameController.get.SendSignal("GlatorianSelected");
			
			AudioController.get.PlaySound("Small Clang when clicking on shields 1");
		}
	} // OnMouseDown
}
