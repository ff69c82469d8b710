/*
 * Configures an action that starts a conversation with a named ConversationAgent, optionally
 * running. It checks that such an agent exists and is in the scene.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Start Conversation")]
public class StartConversationActionComponent : AgentActionComponent
{
	public string agentName = "";
	public bool run = false;

	public override AgentAction GetAction()
	{
		return new StartConversationAction(agentName, run);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		return lastExecutionTime;
	}

	protected override void CheckForErrors(bool verbose)
	{
		error = false;

		ConversationAgent a = null;
		// Matches on GameObject name across all active ConversationAgents. With duplicate names,
		// the last one found wins.
		foreach(ConversationAgent c in GameObject.FindObjectsOfType(typeof(ConversationAgent)))
		{
			if(c.gameObject.name == agentName)
			{
				a = c;
			}
		}

		if(a == null)
		{
			error = true;

			if(verbose == true)
			{
				Debug.LogWarning(string.Format("No conversationAgent named {0} found", agentName));
			}
		}
		else if(a.inScene == false)
		{
			error = true;

			if(verbose == true)
			{
				Debug.LogWarning(string.Format("{0} isn't in this scene (is in {1})", agentName, a.scene.ToString()));
			}
		}
	}

	public override string GetLabel(bool adv)
	{
		// Reads "Talk To" plus the agent name in advanced mode.
		return "Talk To" + (!adv ? "" : " " + agentName); 
	}
}
