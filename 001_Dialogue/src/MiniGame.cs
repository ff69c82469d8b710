/*
 * Abstract base for minigames that PauseGameMenu controls. Subclasses supply a continue-button
 * texture name and a forced end, and switch playing through the protected setter. The pause menu
 * writes paused.
 */
using UnityEngine;

/// <summary>
/// A model for a type of miniGame
/// </summary>
public abstract class MiniGame : MonoBehaviour {
	/// <summary>
	/// The name of the texture for the minigame's continue button
	/// </summary>
	public abstract string continueButtonTexture { get; }
	/// <summary>
	/// Bool to save if the game is paused
	/// </summary>
	[HideInInspector()]
	public bool paused = false;
	
	protected bool _playing = false;

	/// <summary>
	/// Property that controls if the game is playing right now
	/// </summary>
	/// <value>
	/// <c>true</c> if playing; otherwise, <c>false</c>.
	/// </value>
	public virtual bool playing {
		get {
			return _playing;
		}
		protected set {
			_playing = value;
		}
	}
	
	/// <summary>
	/// Ends the game forcefull.
	/// </summary>
	public abstract void ForceEndGame();
}
