/*
 * Walks the acting agent to a named conversation agent and starts the conversation once the acting
 * agent is close enough. Each Execute looks the target up again among all ConversationAgents,
 * compares the distance to the target's talk position, and either starts the talk or queues a move
 * toward that position. The action ends when the conversation starts, or at once with a warning if
 * the target is missing or in another scene.
 */
using UnityEngine;
using System.Collections;

public class StartConversationAction : AgentAction, IStorable {
	
	public string agentName = "";
	public bool run = false;
	
	public StartConversationAction (string agentName) : this(agentName, false) {}
	
	public StartConversationAction (string agentName, bool run) {
		this.agentName = agentName;
		this.run = run;
	}
	
	public override void Execute (Agent agent) {
		base.Execute(agent);
		
		ConversationAgent cAgent = null;
		Object[] agents = Object.FindObjectsOfType(typeof(ConversationAgent));
		// If several objects share the name, the last one found is used.
		for (int i = 0, count = agents.Length; i < count; i ++) {
			ConversationAgent tempAgent = (ConversationAgent)agents[i];
			if (tempAgent.gameObject.name == agentName) {
				cAgent = tempAgent;
			}
		}
		
		if (cAgent != null) {
			if (cAgent.inScene) {
				Vector3 target = cAgent.GetTalkPosition();
				// Within 0.5 units counts as arrived; the agent is snapped exactly onto the talk
				// position.
				if ((agent.position - target).magnitude < 0.5f) {
					agent.position = target;
					agent.LookAt(cAgent.position);
					cAgent.StartConversation();
					Player.get.PlayTalkAnimation();
					// If the agent has a state named "s_" plus the conversation's start state, the
					// action is left unfinished.
					if (!agent.HasState("s_" + cAgent.startConversationState)) {
						isDone = true;	
					}
				} else {
					// The action is not marked done here, so the distance is checked again on a
					// later Execute after the move.
					agent.AddAction(new MoveAction(target, run ? MovementType.FAST : MovementType.NORMAL), true);
				}
			} else {
				isDone = true;
				Debug.LogWarning(string.Format("{0} isn't in this scene {1} (is in {2})", agentName, Application.loadedLevelName, cAgent.scene.ToString()));	
			}
		} else {
			isDone = true;
			Debug.LogWarning(string.Format("No conversationAgent named {0} found", agentName));
		}
	}
	
	public override void Done (Agent agent){
		base.Done(agent);
	}
	
	public override string ToString () {
		return string.Format("StartConversationAction: AgentName: {0}", agentName);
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
			hash["agentName"] = agentName;
			hash["run"] = run;
			
			return hash;
		}
		set {
			started = (bool)value["started"];
			agentName = (string)value["agentName"];
			run = (bool)value["run"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["agentName"] = "";
			hash["run"] = false;
			return hash;
		}
	}
}

public class StartConversationAction_Storage {
}
