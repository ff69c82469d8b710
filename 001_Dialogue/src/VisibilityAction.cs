/*
 * Shows or hides the agent, or one of its named props, in a single step. Init applies the change
 * chosen by type, and the action is done immediately.
 */
using UnityEngine;
using System.Collections;
public class VisibilityAction : AgentAction {
	
	public VisibilityType type = VisibilityType.SHOW;
	public string propName = "";
	
	public VisibilityAction() : this(VisibilityType.SHOW, "") {}
	
	public VisibilityAction (VisibilityType type, string propName) {
		this.type = type;
		this.propName = propName;
	}
	
	public override void Init (Agent agent) {
		base.Init (agent);
		
		switch (type) {
			case VisibilityType.SHOW :
				agent.visible = true;
				break;
			case VisibilityType.HIDE :
				agent.visible = false;
				break;
			case VisibilityType.SHOW_PROP :
				// propName is only used by the prop cases; SHOW and HIDE ignore it.
				agent.SetPropVisibility(propName, true);
				break;
			case VisibilityType.HIDE_PROP :
				agent.SetPropVisibility(propName, false);
				break;
			default :
				Debug.LogWarning(string.Format("VisibilityType type {0} not handled", type), agent);
				break;
		}
		
		// Done is set even for an unhandled type, so a bad value never blocks the queue.
		isDone = true;
	}
	
	public override string ToString () {
		return string.Format("VisibilityType: type {0}, propName {1}", type, propName);
	}
	
	public override string storageID {
		get {
			return this.GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = started;
			hash["type"] = type;
			hash["propName"] = propName;
			
			return hash;
		}
		set {
			started = (bool)value["started"];
			type = (VisibilityType)value["type"];
			propName = (string)value["propName"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["type"] = VisibilityType.SHOW;
			hash["propName"] = "";
			return hash;
		}
	}
}

public class VisibilityAction_Storage {
}
