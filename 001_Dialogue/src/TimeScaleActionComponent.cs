/*
 * Configures an action that sets the time scale, labelled with the chosen value.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Time Scale")]
public class TimeScaleActionComponent : AgentActionComponent
{
	public float timeScale = 1;

	public override AgentAction GetAction()
	{
		return new TimeScaleAction(timeScale);
	}

	public override string GetLabel(bool adv)
	{
		return "Time Scale " + (!adv ? "" : timeScale.ToString());
	}
}
