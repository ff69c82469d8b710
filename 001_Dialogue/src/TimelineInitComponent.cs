using UnityEngine;
using System;

/// <summary>
/// Special action that is placed by default in each TimelineState
/// </summary>
public class TimelineInitComponent : TimelineComponent
{

	/// <summary>
	/// In radians, if rotation is used and the action defines a default
	/// rotation, this value is ignored. Example rotate means the rotation is
	/// not used and implied by this action.
	/// 
	/// Typically a TimelineInitComponent only does one of:
	/// - Define the rotation, but leaving the position ignored.
	/// - Define the position, and default rotate along the direction to the next position.
	/// - Define both position and rotation.
	/// 
	/// The second one is used to preview letting a timeline rotate along a spline. When
	/// moving continuously, the "static" part of the rotation is handled by this command,
	/// and any derivate of the rotation is handled by later instruction blocks.
	/// 
	/// </summary>
	public float rotation;
	public bool forceRotation;
	
	public Vector3 position = Vector3.zero;
	public bool forcePosition = true;
	
	public TimelineInitComponent():base(){}
	
	#region Methods
	
	/// <summary>
	/// Renders a ball at the position defined in this action.
	/// </summary>
	/// <param name="position">
	/// A <see cref="Vector3"/>
	/// </param>
	public override void DrawGizmo (ref Vector3 position)
	{

		position = this.position;
		Timeline t = GetComponent(typeof(Timeline)) as Timeline;
		if (t != null)
		{
			t.DrawPreview(position, rotation, forcePosition, forceRotation);
		}
		else
		{
			Debug.LogError("This TimelineInitComponent isn't attached to a timeline, this shouldn't hapen");
		}
	}
	
	/// <summary>
	/// Always returns 0.
	/// </summary>
	/// <param name="position">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public override float GetExecutionTime(ref Vector3 position)
	{
		position = this.position;
		return 0;
	}
	
	protected override void OnValidate()
	{
		base.OnValidate();
		rotation = Mathf.Repeat(rotation, 2f * Mathf.PI);
	}
	
	public override string GetLabel(bool adv)
	{
		return adv ? position.ToString() : "Setup"; 
	}
	#endregion
}
