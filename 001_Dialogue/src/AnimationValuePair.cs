/*
 * Holds an animation name with a probability and orders such pairs so that entries with an empty
 * name sort after all named ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class AnimationValuePair : System.IComparable
{
	public string animation;
	public float probability = 1.0f;
	
	public AnimationValuePair()
	{
		
	}
	
	/// <summary>
	/// Named entries order by name, and equal names order by probability; comparing against
	/// anything other than a pair throws ArgumentException.
	/// </summary>
	public int CompareTo(object obj)
	{
		if(obj is AnimationValuePair)
		{
			AnimationValuePair temp = (AnimationValuePair)obj;
			
			if(animation == "")
				return (temp.animation == "") ? 0 : 1;
			
			if(temp.animation == "")
				return -1;
			
			if(animation == temp.animation)
				return probability.CompareTo(temp.probability);
			
			return animation.CompareTo(temp.animation);
		}
		throw new System.ArgumentException("object is not a AnimationValuePair");
	}
	
	public class AnimationNameComparer : IComparer<AnimationValuePair>
	{
		/// <summary>
		/// Treats null like an empty name, so both sort last, and compares names ignoring case
		/// without looking at probability.
		/// </summary>
		public int Compare(AnimationValuePair x, AnimationValuePair y)
		{
			if(x == null || x.animation =="")
				return (y == null || y.animation == "") ? 0 : 1;
			
			if(y == null || y.animation == "")
				return -1;
			
			return new CaseInsensitiveComparer().Compare(x.animation, y.animation);
		}
	}
	
}
