/*
 * Configures an action that changes an agent's canMove setting and can apply an operation to a
 * named variable, and builds its editor label.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Change Settings")]
public class ChangeSettingsActionComponent : AgentActionComponent
{
	public SettingsValue canMove;
	public string variable = "";
	public VariableOperation operation;
	public float value;

	public override AgentAction GetAction()
	{
		return new ChangeSettingsAction(canMove, operation, variable, value);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		// lastExecutionTime is never assigned in this class, so whatever value it already holds is
		// returned.
		return lastExecutionTime;
	}

	public override string GetLabel(bool adv)
	{
		if(adv == true)
		{
			var text = "";

			if(canMove != SettingsValue.UNCHANGED)
			{
				text += (text == "" ? "" : ", ") + "canMove = " + canMove.ToString();
			}

			if(variable != "")
			{
				// Parts are joined with ", ", and the value is appended only for ASSIGN and
				// MODIFY, e.g. "ASSIGN score 3".
				text += (text == "" ? "" : ", ") + operation.ToString() + " " + variable + (operation == VariableOperation.ASSIGN || operation == VariableOperation.MODIFY ? " " + value : "");
			}

			return text == "" ? "Change Settings (none)" : text;
		}
		else
		{
			return "ChangeSettingsAction";
		}
	}
}
