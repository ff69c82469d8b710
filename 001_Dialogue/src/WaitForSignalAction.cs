/*
 * Blocks until the game controller raises a signal with exactly the configured name. It subscribes
 * to the signal event in Init and unsubscribes in Done, so only signals raised between those two
 * calls are seen.
 */
using UnityEngine;
using System.Collections;
public class WaitForSignalAction : AgentAction {
	
	public string signal = "";
	
	public WaitForSignalAction() : this ("") {}
	
	public WaitForSignalAction (string signal) {
		this.signal = signal;
	}
	
	public override void Init (Agent agent) {
		base.Init (agent);
		
		GameController.get.signalEvent += OnSignalRecieved;		
	}
	
	public void OnSignalRecieved(string signalName) {
		// Matching is an exact, case-sensitive string comparison; other signals are ignored.
		if (signal == signalName) {
			isDone = true;
		}
	}
	
	public override void Done (Agent agent) {
		base.Done(agent);
		
		// Unsubscribing here stops a finished action from reacting to later signals.
		GameController.get.signalEvent -= OnSignalRecieved;
	}
	
	public override string ToString () {
		return string.Format("WaitForSignalAction: signal {0}", signal);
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
			hash["signal"] = signal;
			return hash;
		}
		set {
			started = (bool)value["started"];
			signal = (string)value["signal"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["signal"] = "";
			return hash;
		}
	}
}

public class WaitForSignalAction_Storage {
}
