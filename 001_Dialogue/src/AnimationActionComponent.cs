/*
 * Configures an agent action that plays or loops a named animation or container, creates the
 * matching AnimationAction, and estimates its duration for the action timeline. Each estimate runs
 * error checking first. The duration is cached in lastExecutionTime and is only recalculated while
 * isDirty is set.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Animation")]
public class AnimationActionComponent : AgentActionComponent
{
	public string animationName = "";
	public bool loopAnimation = false;
	public bool waitForAnimation = true;
	public bool blendAnimation = false;
	public float blendTime = 0;

	public override AgentAction GetAction()
	{
		return new AnimationAction(animationName, loopAnimation, waitForAnimation, blendAnimation, blendTime);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		
		if(isDirty)
		{
			lastExecutionTime = 0;

			// Only plain animations are timed when waiting, so a container or a non-waiting action
			// counts as 0 seconds. Example: a 2 s clip with body animation speed 0.5 gives 4 s.
			if(waitForAnimation && agent.template.HasAnimation(animationName) == true)
			{
				var ri = TemplateController.get.GetRigInformation(agent.template.rigID);
				var clip = agent.template.GetAnimation(animationName);
				lastExecutionTime = (clip.length) / ri.bodyAnimations.speed;
			}

			isDirty = false;
		}

		return lastExecutionTime;
	}

	public override string GetLabel(bool adv)
	{
		var isContainer = agent.template.HasContainer(animationName);

		if(adv == true)
		{
			if(isContainer == true)
			{
				return "Play [" + animationName + "]";
			}
			else
			{
				return (loopAnimation == false ? "Play" : "Loop") + " " + animationName + (blendAnimation == false ? "" : " (Blend " + blendTime.ToString("0.##") + ")");
			}
		}
		else
		{
			return "Animation";
		}
	}

	protected override void CheckForErrors(bool verbose)
	{
		error = false;

		if(agent.template.HasContainer(animationName) == false && agent.template.HasAnimation(animationName) == false)
		{
			error = true;

			if(verbose == true)
			{
				Debug.LogWarning(string.Format("Agent didn't have an animation/container named \"{0}\"", animationName));
			}
		}
	}
}
