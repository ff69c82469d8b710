using UnityEngine;
using System;

/// <summary>
/// A TimelineComponent is an abstract class defines functionality for an action
/// in a specific TimelineState. There are two types of actions, those that are
/// performed over an interval of time (e.g. moving an object) and instantaneous
/// actions (e.g. spawning an object).
/// 
/// The duration of an interval action is defined as whatever duration
/// the specific state says it has. Instantaneous takes 0 seconds, the state
/// takes 0 seconds and the actions starts and ends at the same time. This
/// also applies to intervals actions, so they are performed for 0 seconds.
/// </summary>
public abstract class TimelineComponent : MonoBehaviour {
	
	#region Variables

	private static int dirtyNr;
	
	[NonSerialized] private int myDirtyNr;

	/// <summary>
	/// The name of the TimelineState this action is in.
	/// </summary>
	[HideInInspector] public string state = "";
	[HideInInspector] public bool error;

	public bool isDirty
	{
		get { return myDirtyNr < dirtyNr; }
		set { myDirtyNr = value ? dirtyNr - 1 : dirtyNr; }
	}

	#endregion
	
	#region Methods
	
	public static void SetAllDirty()
	{
		dirtyNr++;
		if (dirtyNr == int.MaxValue)
		{
			dirtyNr = 1;
			Debug.LogWarning("DirtyNr has wrapped around, please restart Unity");
		}
	}

	protected TimelineComponent(){}
	
	/// <summary>
	/// Optional, default implementation is empty.
	/// 
	/// This method can be used to draw the action on the map. To draw a
	/// TimelineComponent in its entirety, first call DrawGizmo with a 
	/// new temporary Vector3. Note that to draw a TimelineComponent the
	/// Timeline must be currentState. 
	/// 
	/// Example:
	/// ~~~~~{.cs}
	/// Vector3 pos = new Vector3();
	/// foreach (TimelineComponent comp in someTimeline.GetState("actif").actions)
	/// {
	/// 	 comp.DrawGizmo(ref pos);
	/// }
	/// ~~~~~
	/// </summary>
	/// <param name="position">
	/// A <see cref="Vector3"/>
	/// </param>
	public virtual void DrawGizmo(ref Vector3 position)
	{
	}
	
	/// <summary>
	/// Return an approximate timespan (in seconds) this action is going to run at
	/// when possible
	/// </summary>
	/// <param name="position">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public abstract float GetExecutionTime(ref Vector3 position);
	
	/// <summary>
	/// Optional, default implementation is empty.
	/// 
	/// Called when the action is deleted by the user.
	/// </summary>
	public virtual void OnDeleted() 
	{ 
	}
	
	protected virtual void OnValidate()
	{
		SetAllDirty();
	}

	protected virtual void CheckForErrors(bool verbose)
	{
		if (error)
		{
			if (verbose)
			{
				Debug.Log("No error checking implemented for this component");
			}
		}
	}
	
	[ContextMenu("Print Error")]
	private void PrintErrors()
	{
		CheckForErrors(true);
	}
	
	/// <summary>
	/// Get the contextual label displayed in the Dock at the bottom of the window in advanced mode
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public abstract string GetLabel(bool adv);
	#endregion
}
