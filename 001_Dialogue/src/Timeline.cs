using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Contains a number of @ref TimelineState's with one TimelineState selected.
/// </summary>
/// <seealso cref="TimelineState"/>
public abstract class Timeline : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// The states in this Timeline. States are selected through changeState().
	/// </summary>
	/// <seealso cref="changeState"/>
	[HideInInspector]
	public TimelineState[] states = new TimelineState[0];

	/// <summary>
	/// Whether to draw the gizmos for instantaneous actions.
	/// </summary>
	/// <seealso cref="TimelineComponent.DrawGizmo"/>
	[NonSerialized]
	[HideInInspector]
	public bool drawInstantaneousComponents = true;


	/// <summary>
	/// The name of the current TimelineState
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public string currentState = "";
	
	
	private static Timeline[] cachedTimelines;
	#endregion

	#region Methods
	/// <summary>
	/// List all Timeline's in the current scene, sorted by name.
	/// </summary>
	/// <value>List of Timelines.</value>
	public static Timeline[] timelines
	{
		get
		{
			bool listNeedRefreshing = false;
			if (cachedTimelines == null)
			{
				listNeedRefreshing = true;
			}
			else
			{
				foreach (Timeline t in cachedTimelines)
				{
					if (t == null)
					{
						listNeedRefreshing = true;
						break;
					}
				}
			}
			if (listNeedRefreshing)
			{
				cachedTimelines = UnityEngine.Object.FindObjectsOfType(typeof(Timeline)) as Timeline[];
				Array.Sort(timelines, new TimelineNameComparer());
			}
			return cachedTimelines;
		}
	}
	
	public class TimelineNameComparer : IComparer
	{
		int IComparer.Compare(System.Object x, System.Object y)
		{
			if (x is Timeline && y is Timeline)
			{
				Timeline t1 = x as Timeline;
				Timeline t2 = y as Timeline;
				
				bool active1 = t1.HasState(t1.currentState);
				bool active2 = t2.HasState(t2.currentState);
				
				if (active1 && !active2)
				{
					return -1;
				}
				else if (!active1 && active2)
				{
					return 1;
				}
				
				if (t1.name.ToLower() == t2.name.ToLower())
				{
					return new CaseInsensitiveComparer().Compare(t1.GetHashCode(), t2.GetHashCode());
				}
				else
				{
					return new CaseInsensitiveComparer().Compare(t1.name, t2.name);
				}
			}
			else
			{
				Debug.LogError("Object x and/or y isn't a timeline!");
				return 0;
			}
		}
	}
	
	protected Timeline()
	{
		cachedTimelines = null;
		TimelineComponent.SetAllDirty();
	}
	
	/// <summary>
	/// Called if this Timeline receives a signal.
	/// 
	/// Ignores non-existing states.
	/// </summary>
	/// <param name="signal">
	/// A <see cref="System.String"/>
	/// </param>
	public virtual void Signal(string signal)
	{
		if (HasState(signal))
		{
			ChangeState(signal);
		}
	}
	
	/// <summary>
	/// Change the currentState of this Timeline.
	/// 
	/// If a TimelineState can't be found by the given name, a warning
	/// is issued and currentState is left unchanged. 
	/// </summary>
	/// <param name="state">
	/// A <see cref="System.String"/>
	/// </param>
	protected abstract void ChangeState(String state);
	
	
	/// <summary>
	/// Adds TimelineState with the given name to this Timeline.
	/// </summary>
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	/// <seealso cref="HasState"/>
	public void AddState(String name)
	{
		if (!HasState(name))
		{
			
			Array.Resize(ref states, states.Length+1);
			states[states.Length-1] = new TimelineState(name);
			
			TimelineInitComponent c = gameObject.AddComponent(typeof(TimelineInitComponent)) as TimelineInitComponent;
			c.position = transform.position;
			
			states[states.Length-1].AddAction(c, null);
			
		}
		else
		{
			Debug.Log(gameObject.name + " already contains a state named " + name, this);
		}
	}
	
	/// <summary>
	/// Deletes the TimelineState with the given name from this Timeline.
	/// </summary>
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	/// <seealso cref="HasState"/>
	public void DeleteState(String name)
	{
		if (HasState(name))
		{
			// Remove state
			for (int i=0; i < states.Length; i++)
			{
				if (states[i].name == name)
				{
					foreach (TimelineComponent c in states[i].actions)
					{
						DestroyImmediate(c);
					}
					states[i] = null;
				}
			}
			Utilities.TrimArray(ref states);
			
			TimelineComponent.SetAllDirty();
		}
		else
		{
			Debug.Log(gameObject.name + " doesn't contain a state named " + name, this);
		}
	}
	
	/// <summary>
	/// Returns the TimelineState from this Timeline with the given name.
	/// </summary>
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="TimelineState"/>
	/// </returns>
	public TimelineState GetState(String name)
	{
		TimelineState state = null;
		foreach (TimelineState s in states)
		{
			if (s.name == name)
			{
				state = s;
				break;
			}
		}
		return state;
	}
	
	/// <summary>
	/// Checks if a TimelineState exists in this Timeline with the given name.
	/// </summary>
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool HasState(String name)
	{
		foreach (TimelineState s in states)
		{
			if (s.name == name)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Calls DrawActionGizmos. Note that this method isn't
	/// called in play mode or if the gameObject is inactive.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		DrawActionGizmos();
	}
	
	/// <summary>
	/// Calls DrawGizmo for all actions of the currentState
	/// </summary>
	/// <seealso cref="TimelineComponent.DrawGizmo"/>
	public void DrawActionGizmos()
	{
		if (HasState(currentState))
		{
			Vector3 position = Vector3.zero;
			foreach (TimelineComponent c in GetState(currentState).actions)
			{
				c.DrawGizmo(ref position);
			}
		}
	}
	
	/// <summary>
	/// Draws a sphere at the given position.
	/// 
	/// If forcePosition is true a solid sphere is drawn.
	/// When forceRotation is true a line in the direction of the rotation radiants 
	/// is draw.
	/// 
	/// This method is also called by TimelineComponent.DrawGizmo
	/// </summary>
	/// <param name="position">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <param name="rotation">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <param name="forcePosition">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <param name="forceRotation">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public virtual void DrawPreview(Vector3 position, float rotation, bool forcePosition, bool forceRotation)
	{
		GizmoUtilities.DrawSphere(position, 0.2f, Color.magenta);

		if (forcePosition)
		{
			GizmoUtilities.DrawWireSphere(position, 0.2f, Color.black);
		}

		if (forceRotation)
		{
			GizmoUtilities.DrawLine(position, position + Utilities.RadToVector3(rotation), Color.magenta);
		}
	}
	
	#endregion
}
