using UnityEngine;

/// <summary>
/// Handles the banner animation for each glatorian. It shows the animation
/// only if the current selected glatorian has been played. It keeps track of 
/// which glatorians who have been played by checking a variable in InfoController.
/// <para>If the variable is not present (there have been no changes) then the
/// default behaviour is to play the animation. The system uses the game controller 
/// to determine if the action is need: Uses the GlatorianSelected signal</para>
/// </summary>
public class ShowBanner : MonoBehaviour
{
	/// <summary>The glatorian ID of this banner</summary>
	public  GlatorianID  glatorianID = GlatorianID.Gresh;
	

	
	/// <summary>
	/// Is called the first tiem in the lifetime - sets up the script
	/// </summary>
	private void Start()
	{
		// Sets the visibility first time around based on a check
		SetVisibility();
	} // Start
	
	
	
	/// <summary>
	/// Is called when this is enabled - adds the signal
	/// </summary>
	private void OnEnable()
	{
		// Listens for signals to wait for "GlatorianSelected" as the only signal for now
		GameController.get.signalEvent += Signal;
	} // OnEnable
	
	
	
	/// <summary>
	/// Is called when this is disabled - removes the signal
	/// </summary>
	private void OnDisable()
	{
		
		// Check for if the controller is destroing itself when this is getting 
		// disabled - if yes don't remove the signal because it is already done by
		// the controller
		if (GameController.exist)
		{
			
			// Signal isn't needed any longer...
			GameController.get.signalEvent -= Signal;
		} // if
	} // OnDisable
	
	
	
	/// <summary>
	/// Is called when a signal is send
	/// </summary>
	/// <param name="signal">The name of the signal: String</param>
	private void Signal(string signal)
	{
		
		// Is the signal for new glatorian?
		if (signal == "GlatorianSelected")
		{
			
			// Sets the visibility based on a check
			SetVisibility();
		} // if
	} // Signal
	
	
	
	/// <summary>
	/// Determines if this banner should show or not based on a check of
	/// the player choice of glatorian: An condition variable belongs to 
	/// this script: Key is "x defeated y" where x is the glatorian id of 
	/// the main glatorian and y this script glatorian id
	/// </summary>
	private void SetVisibility()
	{
		
		// Has the player chosen this glatorian or have the player beaten this glatorian
		bool show = 
			(PlayerProfileController.get.currentProfile.avatar.id == glatorianID ||
			(InfoController.get.IsVariableSet(PlayerProfileController.get.
			currentProfile.avatar.id + " defeated " + glatorianID)));
		
		// The actual visibility - is it on this turn???
		foreach (Renderer ren_temp in GetComponentsInChildren(typeof(Renderer)))
		{
			ren_temp.enabled = show;
		} // foreach
		
		// Should animation be played...
		if (show && (!InfoController.get.IsVariableSet
		             (PlayerProfileController.get.currentProfile.avatar.id +
		              " defeated " + glatorianID + " played")))
		{
			InfoController.get.SetVariable(PlayerProfileController.get.
				currentProfile.avatar.id + " defeated " + glatorianID + " played");
			
			AudioController.get.PlaySound("Book flip");
			animation.Play("drop");
		} // if
	} // SetVisibility
	
	
	
	/// <summary>
	/// DEBUG !!!! - plays the null animation
	/// </summary>
	[ContextMenu("Play null")]
	private void PlayNull()
	{
		animation.Play("null");
	} // PlayNull
	
	
	
	/// <summary>
	/// DEBUG !!!! - stops the null animation
	/// </summary>
	[ContextMenu("Stop null")]
	private void StopNull()
	{
		animation.Stop("null");
	} // StopNull
	
	
	
	/// <summary>
	/// DEBUG !!!! - plays the dropping animation
	/// </summary>
	[ContextMenu("Play drop")]
	private void PlayDrop()
	{
		animation.Play("drop");
	} // PlayDrop
	
	
	
	/// <summary>
	/// DEBUG !!!! - stops the dropping animation
	/// </summary>
	[ContextMenu("Stop drop")]
	private void StopDrop()
	{
		animation.Stop("drop");
	} // StopDrop
} // ShowBanner
