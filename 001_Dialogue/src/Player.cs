using System;
using UnityEngine;

[AddComponentMenu("Agents/Player")]
public class Player : Agent {
	
	private static Player instance = null;
	
	#region Tags
	
	public string talkAnimation = "Talk";
	
	#endregion
	
	
	#region Properties

    public static Player get
    {
        get
        {
			if (Application.isPlaying) {
				if (instance == null) {
					Debug.LogWarning("There is no Player in the scene, all scenes should include a Player");
					GameObject go = new GameObject("Dummy Player");
					// Unity runs Awake during AddComponent, so the new Player has already
					// registered itself as instance when it is returned below.
					Player p = go.AddComponent(typeof(Player)) as Player;
					p.templateID = TemplateID.Skrall;
				}
				
				return instance;
			} else {
				Debug.LogError("Player not available in edit mode");
				return null;
			}
		}
    }	
	
	#endregion
	

	private void Awake () {
		// A duplicate is disabled as well as destroyed, because Destroy only takes effect at the
		// end of the frame.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			enabled = false; 
		} else {
			instance = this;
			Init();
		}
	}
	
	private void Init () {
		if (templateID == TemplateID.None) {
			templateID = TemplateID.Skrall;
		}
	}
	
	#region Agent Impl

	public override TemplateID templateID {
		get {
			// Reads the raw backing field, so the avatar lookup happens each time the property is
			// read and follows profile changes.
			if (_templateID == TemplateID.UserDefinedAvatar) {
				return (TemplateID)PlayerProfileController.get.currentProfile.avatar.id;
			} else {
				return base.templateID;
			}
		}
		set {
			base.templateID = value;
		}
	}
	
	public override bool inScene {
		get {
			return true;
		}
	}
	
	public override Vector3 position {
		set {
			base.position = value;
			
			// Camera areas are only checked while the player is hidden.
			if (!visible) {
				CameraArea.CheckPlayerPosition(value);
			}
		}
		get {
			return base.position;
		}
	}
	
	public override void SpawnPuppet () {
		base.SpawnPuppet();
		Utilities.SetLayerRecursively(puppet, Globals.PlayerLayer);
	}
	
	#endregion
	
	#region Callback Impl
	
	protected override void OnLevelWasLoaded (int level) {
		try {
			// The level name must match a Scene member exactly. If it does not, the previous scene
			// value is kept and a warning is logged.
			this.scene = (Scene)Enum.Parse(typeof(Scene), Application.loadedLevelName);
		} catch {
			UnityEngine.Debug.LogWarning(string.Format("{0} couldn't be matched to Scene type", Application.loadedLevelName));	
		}
		base.OnLevelWasLoaded(level);
	}
	
	#endregion
	
	#region Utilities
	
	public void MoveTo (Vector3 point) {
		MoveTo(point, false);
	}
	
	public void MoveTo (Vector3 point, bool fast) {
		// Clearing first drops any pending actions, so the new move starts right away.
		ClearQueue();
		AddAction(new MoveAction(point, (fast) ? MovementType.FAST : MovementType.NORMAL));
	}
	
	public void TalkTo (String agentName, bool run) {
		ClearQueue();
		AddAction(new StartConversationAction(agentName, run));
	}

	public void PlayTalkAnimation () {
		// A container with the name takes priority over a single animation; if neither exists,
		// nothing plays.
		if (template.HasContainer(talkAnimation)) {
			PlayContainer(talkAnimation);
		} else if (template.HasAnimation(talkAnimation)) {
			PlayAnimation(talkAnimation);
		}
	}
	
	#endregion
	
}
