/*
 * Configures an action that turns an agent to a fixed angle, toward a point or toward a tagged
 * object. It draws a magenta gizmo and leaves the chained point unchanged.
 */
using System;
using UnityEngine;

[AddComponentMenu("Agents/Actions/Rotate")]
public class RotateActionComponent : AgentActionComponent
{
	public Vector3 point = Vector3.zero;
	public string objectTag = "";

	public RotationType type;
	public float rotation;

	public override AgentAction GetAction()
	{
		return new RotateAction(type, rotation, point, objectTag);
	}

	public override string GetLabel(bool adv)
	{
		return !adv ? "Rotate" : type.ToString();
	}

	public override void DrawGizmo(ref Vector3 lastPoint)
	{
		switch(type)
		{
			case RotationType.SET_ROTATION:
				// Draws from the previous point along the vector that Utilities.RadToVector3
				// returns for the angle.
				GizmoUtilities.DrawLine(lastPoint, lastPoint + Utilities.RadToVector3(rotation), Color.magenta);
			break;
			case RotationType.LOOK_AT_POINT:
				
				GizmoUtilities.DrawLine(lastPoint, lastPoint + (point - lastPoint).normalized, Color.magenta);
				GizmoUtilities.DrawSphere(point, 0.1f, Color.magenta);
				break;
			case RotationType.LOOK_AT_OBJECT:
				// need to look up the transform
				break;
			default:
				Debug.LogWarning(string.Format("Rotation type {0} not handled", type), this);
			break;
		}
	}

	protected override void OnValidate()
	{
		base.OnValidate();
		// Keeps the angle in [0, 2π), so for example -π/2 becomes 3π/2, about 4.71.
		rotation = Mathf.Repeat(rotation, Mathf.PI * 2);
	}

	protected override void CheckForErrors(bool verbose)
	{
		error = false;
		
		// Only the object mode uses the tag, so the other modes never report an error.
		if(type == RotationType.LOOK_AT_OBJECT)
		{
			try
			{
				GameObject.FindWithTag(objectTag);
			}
			catch(Exception)
			{
				error = true;
				
				if(verbose == true)
				{
					Debug.LogWarning(string.Format("The tag \"{0}\" doesn't exist", objectTag));
				}
			}
		}
	}
}
