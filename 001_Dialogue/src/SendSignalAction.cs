/*
 * Broadcasts a signal through the game controller, optionally as a state signal prefixed with s_.
 * If activateState is set and the agent has that state, the action stays unfinished after Init.
 * Otherwise it completes immediately.
 */
using System.Collections;

using UnityEngine;

public class SendSignalAction : AgentAction {
	public string signal = "";
	public bool activateState;
	public SendSignalAction() : this("") {}
	public SendSignalAction(string signal) : this(signal, false) {}
	public SendSignalAction(string signal, bool activateState) {
		this.signal = signal;
		this.activateState = activateState;
	}
	
	public override void Init(Agent agent)
	{
		base.Init(agent);
		
		string stateInsert = "";
		// Example: signal Open with activateState set sends s_Open and checks the agent for the
		// state s_Open.
		if(activateState) {
			stateInsert = "s_";
		}
		
		GameController.get.SendSignal(stateInsert + signal);
		// Execute is not overridden here, so this class never sets isDone to true in that case.
		if(activateState && agent.HasState(stateInsert + signal)) {
			isDone = false;
		} else {
			isDone = true;
		}
	}
	
	public override string ToString ()
	{
		return string.Format("SendSignalAction: signal {0}, activateState {1}", signal, activateState);
	}
	
	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable newData = new Hashtable();	
			
			newData["started"] = started;
			newData["signal"] = signal;
			newData["activateState"] = activateState;
			
			return newData;
		} set {
			started = (bool)value["started"];
			signal = (string)value["signal"];
			activateState = (bool)value["activateState"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			newData["signal"] = "";
			newData["activateState"] = false;
			
			return newData;
		}
	}
}
