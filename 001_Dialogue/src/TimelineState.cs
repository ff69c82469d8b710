using UnityEngine;
using System;

/// <summary>
/// Represents a state in a Timeline. Keeps track of the actions performed when the
/// Timeline is in this state. Actions are guaranteed to be performed from left to
/// right in an TimelineState.
/// </summary>
[Serializable]
public class TimelineState {
	
	/// <summary>
	/// The name of this state, contained within the parent Timeline.
	/// </summary>
	public String name = "";
	
	/// <summary>
	/// The actions in this state, ordered in the same manner as the name indicate.
	/// </summary>
	public TimelineComponent[] actions;
	
	public TimelineState(String name)
	{
		this.name = name;
		actions = new TimelineComponent[0];
	}
	
	#region Methods
	/// <summary>
	/// Add an action to the right of insertAfter, will be called last if insertAfter==null
	/// and called before any other action if insertAfter is a TimelineInitComponent.
	/// </summary>
	/// <param name="action">
	/// A <see cref="TimelineComponent"/> to add.
	/// </param>
	/// <param name="insertAfter">
	/// An <see cref="TimelineComponent"/> to be the anchor of action, action is appended after
	/// the anchor. If the anchor isn't found an error is logged.
	/// </param>
	/// <seealso cref="TimelineInitComponent"/>
	public void AddAction(TimelineComponent action, TimelineComponent insertAfter)
	{
		Array.Resize(ref actions, actions.Length+1);
		if (insertAfter != null)
		{
			for (int i = actions.Length-1; i > 0; i--)
			{
				if (actions[i-1] == insertAfter)
				{
					actions[i] = action;
					action.state = name;
					TimelineComponent.SetAllDirty();
					return;
				}
				else
				{
					actions[i] = actions[i-1];
				}
			}
			
	        Debug.LogError(String.Format("Couldn't find action ({0}) in state {1}. Inserting at end instead", action, name));
	        
			for (int i = 1; i < actions.Length-1; i++)
			{
				actions[i] = actions[i+1];
			}
			actions[actions.Length-1] = action;
			action.state = name;
			TimelineComponent.SetAllDirty();
		}
		else
		{
			actions[actions.Length-1] = action;
			action.state = name;
			
			TimelineComponent.SetAllDirty();
		}
	}
	
	/// <summary>
	/// Deletes an action from this state. Note that if action isn't found this state,
	/// a message is printed and the action is left untouched.
	/// </summary>
	/// <param name="action">
	/// A <see cref="TimelineComponent"/>
	/// </param>
	/// <returns>
	/// A <see cref="TimelineComponent"/> that is now at the position of the deleted action,
	/// or the one before it if the deleted action was the last one.
	/// </returns>
	/// <seealso cref="TimelineComponent.OnDeleted"/>
	public TimelineComponent DeleteAction(TimelineComponent action)
	{
		for (int i=0; i < actions.Length; i++)
		{
			if (actions[i] == action)
			{
				if (i != 0)
				{
					action.OnDeleted();
					actions[i] = null;

					Utilities.TrimArray(ref actions);
				
					GameObject.DestroyImmediate(action);			
					TimelineComponent.SetAllDirty();
				}
				
				if (actions.Length > i)
				{
					return actions[i]; 					
				} 
				else
				{
					return actions[i-1];
				}
			}
		}
		
        Debug.LogError(String.Format("Action ({0}) not found in state {1}", action, name));
		return action;

	}
	
	/// <summary>
	/// Moves this action to the left, by switching places with the action at its left. 
	/// If this action is far to the left, or right next to the TimelineInitComponent
	/// nothing happens. 
	/// 
	/// The TimelineInitComponent must stay at indes 0.
	/// </summary>
	/// <param name="action">
	/// A <see cref="TimelineComponent"/>
	/// </param>
	public void ShiftLeft(TimelineComponent action)
	{
		int i = Array.IndexOf(actions, action); 
		if (i > 1)
		{
			TimelineComponent swap = actions[i-1];
			actions[i-1] = action;
			actions[i] = swap;
		}
		TimelineComponent.SetAllDirty();
	}

	
	/// <summary>
	/// Moves this action to the right, by switching places with the action at its
	/// right. If this action is far to the right nothing happens. If the action is
	/// the TimelineInitComponent nothing happens.
	/// 
	/// The TimelineInitComponent must stay at index 0;
	/// </summary>
	/// <param name="action">
	/// A <see cref="TimelineComponent"/>
	/// </param>
	public void ShiftRight(TimelineComponent action)
	{
		int i = Array.IndexOf(actions, action); 
		
		if (i < actions.Length - 1 && actions[i+1] != null && i != 0)
		{
			TimelineComponent swap = actions[i+1];
			actions[i+1] = action;
			actions[i] = swap;
		}
		TimelineComponent.SetAllDirty();
	}
	
	/// <summary>
	/// Checks if this state contains the given action.
	/// </summary>
	/// <param name="action">
	/// A <see cref="TimelineComponent"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool HasAction(TimelineComponent action)
	{
		bool b = false;
		foreach (TimelineComponent a in actions)
		{
			if (a == action)
			{
				b =  true;
				break;
			}
		}
		
		return b;
	}
    #endregion
}
