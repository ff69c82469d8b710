/*
 * Configures an action that pauses for a fixed time. That time is also its execution estimate,
 * labelled like "Wait 1.5s".
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Wait")]
public class WaitActionComponent : AgentActionComponent
{
	public float time;

	public override AgentAction GetAction()
	{
		return new WaitAction(time);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		return time;
	}

	public override string GetLabel(bool adv)
	{
		return "Wait" + (!adv ? "" : " " + time.ToString("0.##") + "s");
	}
}
