/*
 * Configures an action that applies a manipulation type to the objects carrying a tag, and
 * outlines those objects in cyan in the editor. Its execution time is always 0.
 */
using System;
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Objects")]
public class ManipulateObjectActionComponent : AgentActionComponent
{
	public ObjectManipulationType type;
	public string objectTag = "";

	public override AgentAction GetAction()
	{
		return new ManipulateObjectAction(type, objectTag);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		return 0;
	}

	public override string GetLabel(bool adv)
	{
		return !adv ? "Manipulate Object" : string.Format("{0} {1}", type, objectTag);
	}

	public override void DrawGizmo(ref Vector3 position)
	{
		if(error == false)
		{
			var objs = GameObject.FindGameObjectsWithTag(objectTag);
			foreach(var obj in objs)
			{
				var bounds = Utilities.GetRendererBounds(obj);
				GizmoUtilities.DrawWireCube(bounds.center, bounds.size, Color.cyan);
			}
		}
	}

	protected override void CheckForErrors(bool verbose)
	{
		error = false;

		try
		{
			// Unity's FindWithTag throws for a tag that isn't defined, so the exception alone
			// marks the error and the found object is ignored.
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
