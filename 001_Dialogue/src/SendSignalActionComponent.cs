/*
 * Configures an action that sends a signal or activates a state by name, and labels it
 * accordingly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Agents/Actions/Send Signal")]
public class SendSignalActionComponent : AgentActionComponent
{
	public string signal = "";
	public bool activateState = false;

	public override AgentAction GetAction()
	{
		return new SendSignalAction(signal, activateState);
	}

	public override string GetLabel(bool adv)
	{
		return (activateState == false ? "Send " : "Activate ") + (!adv ? (activateState == false ? "Signal" : "State") : "\"" + signal + "\"");
	}

	protected override void OnValidate()
	{
		base.OnValidate();
		// Strips every leading "s_" prefix, so "s_s_door" is stored as "door".
		while(signal.StartsWith("s_") == true)
		{
			signal = signal.Remove(0, 2);
		}
	}
}
