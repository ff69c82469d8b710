/*
 * Sets Unity's global time scale when the action starts and finishes at once.
 */
using UnityEngine;
using System.Collections;
public class TimeScaleAction : AgentAction {
	
	public float timeScale = 1f;
	
	public TimeScaleAction() : this(1f) {}
	
	public TimeScaleAction (float timeScale) {
		this.timeScale = timeScale;
	}
	
	public override void Init (Agent agent) {
		base.Init (agent);
		// The scale stays in effect after the action ends and also changes Time.time-based timers;
		// at 0.5, a WaitAction of 2 seconds lasts about 4 real seconds.
		Time.timeScale = timeScale;
		isDone = true;
	}
	
	public override void Done (Agent agent) {
		base.Done(agent);
	}
	
	public override string ToString () {
		return string.Format("TimeScaleAction: timeScale: {0}", timeScale);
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
			hash["timeScale"] = timeScale;
			
			return hash;
		}
		set {
			started = (bool)value["started"];
			timeScale = (float)value["timeScale"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["timeScale"] = 1f;
			return hash;
		}
	}
}

public class TimeScaleAction_Storage {
}
