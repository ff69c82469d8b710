/*
 * Holds the editor's GUI styles, textures, action buttons and a list of locked state names.
 * LockState and UnlockState both call IsStateLocked first, so the list never gains a duplicate.
 * ActionButton pairs a name with a script string, and its comparer sorts buttons by name.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Settings and resources for the TimelineEditor.
/// </summary>
public class TimelineSettings : ScriptableObject
{
	public GUIStyle greyBackground;
	public GUIStyle button;
	public GUIStyle buttonLeft;
	public GUIStyle buttonMid;
	public GUIStyle buttonRight;
	public GUIStyle buttonLeftSelected;
	public GUIStyle buttonRightSelected;
	public GUIStyle sliderThumb;
	public GUIStyle sliderHorizontal;
	public GUIStyle blueBar;
	public GUIStyle violetBar;
	public GUIStyle redBar;
    public GUIStyle greyBar;
	public GUIStyle blueBarSelected;
	public GUIStyle violetBarSelected;
	public GUIStyle redBarSelected;
	public GUIStyle rightText;
	public Texture eyeTexture;
	public Texture zoomTexture;
	public Texture lockedTexture;
	public Texture unlockedTexture;
	public Texture tick;
	public Texture cross;
	public ActionButton[] actionButtons = new ActionButton[0];
    /// <summary>
    /// Each name appears at most once, because LockState only appends a name that isn't already
    /// there.
    /// </summary>
    public string[] lockedStates = new string[0];

    public void LockState(String state)
    {
        if (!IsStateLocked(state))
        {
            String[] oldLocked = lockedStates;
            // The array grows by copying into a new one that is one slot longer, so ["a"] becomes
            // ["a", state].
            lockedStates = new String[lockedStates.Length + 1];
            oldLocked.CopyTo(lockedStates, 0);
            lockedStates[lockedStates.Length - 1] = state;
        }
    }

    public void UnlockState(String state)
    {
        if (IsStateLocked(state))
        {
            String[] oldLocked = lockedStates;
            // A name appears exactly once, so every other name fits into an array one shorter,
            // keeping its order.
            lockedStates = new String[lockedStates.Length - 1];
            int j = 0;
            foreach (String s in oldLocked)
            {
                if (s != state)
                {
                    lockedStates[j++] = s;
                }
            }
        }
    }
	
	public bool IsStateLocked(String state)
	{
		foreach (String s in lockedStates)
        {
			// String equality is case-sensitive, so "Idle" and "idle" count as different states.
			if (s == state)
			{
				return true;
			}
		}
		return false;
    }
}

[Serializable]
public class ActionButton
{ 
	public String name;
	public String script;

	public ActionButton(String name, String script)
	{
		this.name = name;
		this.script = script;
	}
	
	public class ActionButtonComparer : IComparer
	{
		int IComparer.Compare(System.Object x, System.Object y)
	    {
	        if (x is ActionButton && y is ActionButton)
			{		

				ActionButton b1 = (ActionButton) x;
				ActionButton b2 = (ActionButton) y;

				// The comparison ignores case, so "Move" and "move" sort as equal.
				return new CaseInsensitiveComparer().Compare(b1.name, b2.name);
			}
			else
			{
				// Arguments that aren't ActionButtons log an error and compare as equal, rather
				// than throwing.
				Debug.LogError("Object x and/or y isn't a ActionButton!");
				return 0;
			}
	    }
	}
}
