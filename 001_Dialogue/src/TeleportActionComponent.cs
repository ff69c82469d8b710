/*
 * Configures an action that instantly places the agent at a position, drawing a yellow marker and
 * a line from the previous point.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Teleport")]
public class TeleportActionComponent : AgentActionComponent
{
	public Vector3 position;

	public override AgentAction GetAction()
	{
		return new TeleportAction(position);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		
		// The parameter shadows the field, and handing back this.position makes the following
		// actions start from the teleport target.
		position = this.position;
		return lastExecutionTime;
	}

	public override string GetLabel(bool adv)
	{
		return "Teleport" + (!adv ? "" : " to " + position);
	}

	public override void DrawGizmo(ref Vector3 lastPoint)
	{
		GizmoUtilities.DrawSphere(position, 0.1f, Color.yellow);
		GizmoUtilities.DrawLine(lastPoint, position, Color.yellow);
		lastPoint = position;
	}
}
