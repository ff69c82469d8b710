/*
 * Places the agent at a fixed position as soon as the action starts and finishes at once, with
 * only the position and started flag saved.
 */
using UnityEngine;
using System.Collections;

public class TeleportAction : AgentAction {
	
	public Vector3 position = Vector3.zero;
	
	public TeleportAction() : this(Vector3.zero) {}
	
	public TeleportAction (Vector3 position) {
		this.position = position;
	}
	
	public override void Init (Agent agent) {
		base.Init(agent);
		// The move happens in Init rather than Execute, so it takes effect in the same step the
		// action begins.
		agent.position = position;
		isDone = true;
	}
	
	public override string ToString () {
		return string.Format("TeleportAction: position {0}", position);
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
			hash["position"] = position;
			return hash;
		}
		set {
			started = (bool)value["started"];
			position = (Vector3)value["position"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["position"] = Vector3.zero;
			return hash;
		}
	}
}

public class TeleportAction_Storage {
}
