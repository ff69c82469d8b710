/*
 * Configures an action that loads a level with a background name, labelled "Load Level" or "Load"
 * plus the level.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Load Level")]
public class LoadLevelActionComponent : AgentActionComponent
{
	public string level = "";
	public string backgroundName = "";

	public override AgentAction GetAction()
	{
		return new LoadLevelAction(level, backgroundName);
	}

	public override string GetLabel(bool adv)
	{
		return "Load " + (!adv ? "Level" : level); 
	}
}
