using UnityEngine;

/// <summary>
/// Shows this object and allows clicks on it only when the given league has been completed
/// and the glatorian has reached the required league, or when it is set to be always on.
/// </summary>
public class HideUnlessLeague : MonoBehaviour
{
	/// <summary>The league to win before activating</summary>
	public  GlatorianLeague.ID  league = GlatorianLeague.ID.LEAGUE_ONE;
	
	/// <summary>The league the player glatorian should be in before activating</summary>
	public  GlatorianLeague.ID  inLeague = GlatorianLeague.ID.LEAGUE_ONE;
	
	/// <summary>Forceses the action to be active on or not</summary>
	public  bool  alwaysOn = false;
	
	/// <summary>To what glatorian this script applies: Default MataNui</summary>
	private GlatorianID glatorianID = GlatorianID.MataNui;
	
	
	
	// Use this for initialization
	private void Start() 
	{
		ChooseGlatorian  chooseGlatorian = this.GetComponent(typeof(ChooseGlatorian)) as ChooseGlatorian;
		if (chooseGlatorian) 
		{
			glatorianID  = chooseGlatorian.glatorianID;
		}  // if
		
		
		// Listens for the GlatorianSelected signal
		GameController.get.signalEvent += Signal;
		
		
		SetVisibility();
	}   // Start
	
	
	/// <summary>
	/// Is called when the controll instance is destroied
	/// </summary>
	private void OnDisable() 
	{
		if (GameController.exist)
			GameController.get.signalEvent -= Signal;
	} // OnDisable
	
	
	/// <summary>
	/// Is called when signals are sent by other scripts
	/// </summary>
	/// <param name="signal">The type of signal: A string</param>
	private void Signal(string signal) 
	{
		
		// Is it the glatorian selected signal?
		if (signal == "GlatorianSelected") 
		{
			SetVisibility();
		}  // if
	}   // Signal
	
	
	private void SetVisibility() 
	{
		// Check up on if the glatorian have won the required league
		bool show = InfoController.get.IsVariableSet("League" + this.league + " completed");
		
		// Is this glatorian same or heigher in the leagues than hthe check is...
		show = show && PlayerProfileController.get.currentProfile.GetAvatar(glatorianID).
			bestFightOpponent.league >= this.inLeague;
		
		// Should this be shown no matter what?
		show = show || this.alwaysOn;
		
		
		// Enable or disable the actions based on the search above
		foreach (Renderer renderer in GetComponentsInChildren(typeof(Renderer)))
		{
			renderer.enabled = show;
		} // foreach
		
		// Switch between allow clicks on object
		foreach(Collider col in GetComponentsInChildren(typeof(Collider)))
		{
			col.isTrigger = !show;
		} // foreach
		
		// Switch the layer in terms of no input from the use
		gameObject.layer = (show? 0: Globals.IgnoreRaycastLayer);
	}   // SetVisibility
}
