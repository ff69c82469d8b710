/*
 * Configures an action that shows or hides the agent or one of its template's props, with an
 * execution time of 0.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Visibility")]
public class VisibilityActionComponent : AgentActionComponent
{
	public VisibilityType type;
	public string propName = "";

	public override AgentAction GetAction()
	{
		return new VisibilityAction(type, propName);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		return 0;
	}

	public override string GetLabel(bool adv)
	{
		var text = "";
		
		if(adv == true)
		{
			text = type.ToString();
			// Only the prop types add a prop name to the label, e.g. "SHOW_PROP hat".
			if(type == VisibilityType.SHOW_PROP || type == VisibilityType.HIDE_PROP)
			{
				text += " " + propName;
			}
		}
		else
		{
			text = "Visibility";
		}
		
		return text;
	}

	protected override void CheckForErrors(bool verbose)
	{
		error = false;
		
		switch(type)
		{
			// Whole-agent types must leave propName empty, while prop types require the template
			// to have the named prop. Each violation sets error.
			case VisibilityType.HIDE:
			case VisibilityType.SHOW:
			{
				if(propName != "")
				{
					error = true;
					
					if(verbose == true)
					{
						Debug.LogWarning(string.Format("A prop name [{0}] is entered but the type selected doesn't use a prop.", propName));
					}
				}
				break;
			}
			case VisibilityType.HIDE_PROP:
			case VisibilityType.SHOW_PROP:
			{
				if(agent.template.HasProp(propName) == false)
				{
					error = true;
					
					if(verbose == true)
					{
						Debug.LogWarning(string.Format("Agent's template doesn't contain a prop name {0}", propName));
					}
				}
				break;
			}
			default:
				// Unhandled types only log a warning and leave error false.
				Debug.LogWarning(string.Format("VisibilityType type {0} not handled", type), agent);
			break;
		}
	}
}
