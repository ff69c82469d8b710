using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animation container, its purpose is to arrange the animations in named sets.
/// Each entry pairs an animation name with its probability weight.
/// </summary>
[Serializable]
public class AnimationContainer
{
	public string		name;
	public AnimationValuePair[] animations;
	public class NameComparer : IComparer<AnimationContainer>
	{
		public int Compare(AnimationContainer x, AnimationContainer y)
		{
			// Missing or unnamed containers are sorted last
			if (x == null || x.name == "")
			{
				return (y == null || y.name == "") ? 0 : 1;
			}
			if (y == null || y.name == "")
			{
				return -1;
			}
			return new CaseInsensitiveComparer().Compare(x.name, y.name);
		}
	}

	/// <summary>
	/// Picks a random animation name, weighted by the probability of each animation.
	/// </summary>
	public string GetRandomAnimationName()
	{

		float totalProbability = 0;

		foreach (AnimationValuePair animationValue in animations)
		{
			totalProbability += animationValue.probability;
		}

		float randomNumber = UnityEngine.Random.Range(0f, totalProbability);

		float streamOfProbabilityWeights = 0;

		foreach (AnimationValuePair animationValue in animations)
		{
			streamOfProbabilityWeights += animationValue.probability;
			if(streamOfProbabilityWeights >= randomNumber)
			{
				return animationValue.animation;
			}
		}

		if (animations.Length == 0)
		{
			Debug.LogWarning(string.Format("No animations in container ({0})", name));
		}
		else
		{
			Debug.LogWarning(string.Format("Error in probability calculation in container({0}), this should not happen", name));
		}
		return "Idle";
	}
}
