/*
 * Plays a named animation or animation container on an agent as one step of its action queue. When
 * waiting is requested, the step stays unfinished until the clip's length has passed. Init starts
 * playback and sets a deadline, Execute checks that deadline on each call, and Done clears it.
 * storageData saves the wait time still remaining, so a restored action resumes with the same
 * amount left.
 */
using System.Collections;

using UnityEngine;

public class AnimationAction : AgentAction {
	public string animationName = "";
	public bool loopAnimation = true;
	public bool waitForAnimation = true;
	public bool blendAnimation = false;
	public float blendTime = 0f;
	
	/// <summary>
	/// Game time at which Execute marks the action done. The value -1 means no deadline, so the
	/// first Execute after Init completes the action.
	/// </summary>
	private float timeToPop = -1f;
	
	public AnimationAction() {}
	public AnimationAction(string animationName) : this(animationName, true, false, false, 0f) {}
	public AnimationAction(string animationName, bool loopAnimation) : this(animationName, loopAnimation, false, false, 0f) {}
	public AnimationAction(string animationName, bool loopAnimation, bool waitForAnimation, bool blendAnimation, float blendTime) {
		this.animationName = animationName;
		this.loopAnimation = loopAnimation;
		this.waitForAnimation = waitForAnimation;
		this.blendAnimation = blendAnimation;
		this.blendTime = blendTime;
	}
	
	override public void Init(Agent agent)
	{
		base.Init(agent);
		
		// A container takes priority over a plain animation with the same name. Playing a
		// container never sets a deadline, so the action ends on the next Execute.
		if(agent.template.HasContainer(animationName))
		{
			agent.PlayContainer(animationName);
		}
		else if(agent.template.HasAnimation(animationName))
		{
			if(blendAnimation)
			{
				agent.BlendAnimation(animationName, blendTime, loopAnimation);
			}
			else
			{
				agent.PlayAnimation(animationName, loopAnimation);
			}
			
			if(waitForAnimation)
			{
				// Example: a 2.5 s clip started at Time.time 10 gives timeToPop 12.5.
				timeToPop = Time.time + agent.template.GetAnimation(animationName).length;
			}
		}
		else
		{
			Debug.Log(string.Format("The agent {0} didn't have an animation/container named {1}", agent.name, animationName));
		}
	}
	
	override public void Execute(Agent agent)
	{
		base.Execute(agent);
		
		if (Time.time >= timeToPop) {
			isDone = true;
		}
	}
	
	override public void Done(Agent agent)
	{
		base.Done(agent);
		
		timeToPop = -1f;
	}
	
	public float GetExecutionTimeRemaining()
	{
		// Clamped at zero, so an expired or unset deadline reports 0 instead of a negative number.
		return waitForAnimation ? Mathf.Max(0f, timeToPop - Time.time) : 0f;
	}
	
	public override string ToString ()
	{
		return string.Format("AnimationAction: Animation: {0}, Loop: {1}, Blend: {2}, Blend Time: {3} Time To Pop: {4}", animationName, loopAnimation, blendAnimation, blendTime, timeToPop);
	}
	
	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable newData = new Hashtable();	
			
			newData["started"] = started;
			newData["animationName"] = animationName;
			newData["loopAnimation"] = loopAnimation;
			newData["waitForAnimation"] = waitForAnimation;
			newData["blendAnimation"] = blendAnimation;
			newData["blendTime"] = blendTime;
			if(waitForAnimation) {
				newData["waitTime"] = GetExecutionTimeRemaining();
			}
			
			return newData;
		} set {
			started = (bool)value["started"];
			animationName = (string)value["animationName"];
			loopAnimation = (bool)value["loopAnimation"];
			waitForAnimation = (bool)value["waitForAnimation"];
			blendAnimation = (bool)value["blendAnimation"];
			blendTime = (float)value["blendTime"];
			if(waitForAnimation) {
				// Rebuilds the deadline from the saved remaining time. For example, 1.5 s saved
				// and loaded at time 40 gives 41.5.
				timeToPop = (float)value["waitTime"] + Time.time;
			}
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			newData["animationName"] = "";
			newData["loopAnimation"] = false;
			newData["waitForAnimation"] = false;
			newData["blendAnimation"] = false;
			newData["blendTime"] = 0f;
			newData["waitTime"] = 0f;
			
			return newData;
		}
	}
}
