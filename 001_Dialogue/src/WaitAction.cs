/*
 * Holds the agent's queue for a fixed number of seconds of Time.time. Init sets a finish time,
 * Execute ends the action once it is reached, and storage saves the remaining seconds.
 */
using UnityEngine;
using System.Collections;
public class WaitAction : AgentAction {
	
	public float time = 0f;
	
	private float timeToPop = -1;
	
	public WaitAction() : this(0f) {}
	
	public WaitAction(float time) {
		this.time = time;
	}
	
	public override void Init (Agent agent) {
		base.Init (agent);
		
		// With time 0, the action completes on its first Execute.
		timeToPop = Time.time + time;
	}
	
	public override void Execute (Agent agent) {
		base.Execute (agent);
		
		if (Time.time >= timeToPop) {
			isDone = true;
		}
	}
	
	public override void Done (Agent agent) {
		base.Done (agent);
		
		timeToPop = -1;
	}
	
	public float GetExecutionTimeRemaining () {
		return Mathf.Max(0f, timeToPop - Time.time);
	}
	
	public override string ToString () {
		return string.Format("WaitAction: Time: {0}, Time To Pop: {1}", time, timeToPop.ToString());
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
			hash["time"] = time;
			hash["waitTime"] = GetExecutionTimeRemaining();
			
			return hash;
		}
		set {
			started = (bool)value["started"];
			time = (float)value["time"];
			// Remaining seconds are added to the current clock, so time spent before the save is
			// not counted again.
			timeToPop = (float)value["waitTime"] + Time.time;
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["time"] = 0f;
			hash["waitTime"] = 0f;
			return hash;
		}
	}
}

public class WaitAction_Storage {
}
