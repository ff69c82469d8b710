/*
 * Fades the camera and the GUI together, then keeps the action running until the fade time has
 * passed. Init starts both fades and sets a finish time, Execute marks the action done once that
 * time is reached, and Done clears the timer. The storage properties save the remaining fade time
 * rather than the absolute finish time, so a restored action finishes the same amount of time
 * after loading.
 */
using UnityEngine;
using System.Collections;
public class CameraFadeAction : AgentAction {
	
	public FadeType type = FadeType.FADE_OUT;
	public Color color = Color.black;
	public float time = 2f;
	
	/// <summary>
	/// Absolute Time.time at which the action completes; -1 while no fade is pending, so
	/// GetExecutionTimeRemaining reports 0.
	/// </summary>
	private float timeToPop = -1f;
	
	public CameraFadeAction() : this(FadeType.FADE_OUT) {}
	
	public CameraFadeAction (FadeType type) : this(type, 2f) {}
	
	public CameraFadeAction (FadeType type, float time) : this(type, Color.black, time) {}
	
	public CameraFadeAction (FadeType type, Color color, float time) {
		this.type = type;
		this.color = color;
		this.time = time;
	}
	
	public override void Init (Agent agent) {
		switch (type) {
			case FadeType.FADE_OUT :
				CameraController.get.FadeOut (time, color);
				GUIController.get.Fade (type, time);
				break;
			case FadeType.FADE_IN :
				CameraController.get.FadeIn (time);
				GUIController.get.Fade (type, time);
				break;
			// An unhandled type still gets a timer below, so the action waits out its time without
			// fading.
			default :
				Debug.LogWarning(string.Format("FadeType not handled: {0}", type));
				break;
		}
		
		// Example: Init at Time.time 5 with time 2 sets this to 7, and Execute finishes the action
		// on the first frame at or after 7.
		timeToPop = Time.time + time;
		
		base.Init (agent);
	}
	
	public override void Execute (Agent agent) {
		base.Execute (agent);
		
		if (Time.time >= timeToPop) {
			isDone = true;
		}
	}
	
	public override void Done (Agent agent) {
		base.Done (agent);
		
		// Resetting makes GetExecutionTimeRemaining return 0 once the action has ended.
		timeToPop = -1;
	}
	
	public float GetExecutionTimeRemaining () {
		return Mathf.Max(0, timeToPop - Time.time);
	}
	
	public override string ToString () {
		return string.Format("CameraFadeAction: type {0}, time {1}, color {2}", type, time, color);
	}
	
	public override string storageID {
		get {
			return this.GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = started;
			hash["type"] = type;
			hash["color"] = color;
			hash["time"] = time;
			hash["waitTime"] = GetExecutionTimeRemaining();
			
			return hash;
		}
		set {
			started = (bool)value["started"];
			type = (FadeType)value["type"];
			color = (Color)value["color"];
			time = (float)value["time"];
			// Rebuilt relative to the current clock: a saved waitTime of 1.5 loaded at Time.time
			// 10 gives a finish time of 11.5.
			timeToPop = (float)value["waitTime"] + Time.time;		
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["type"] = FadeType.FADE_OUT;
			hash["color"] = Color.black;
			hash["time"] = 2f;
			hash["waitTime"] = 0f;
			return hash;
		}
	}
}

public class CameraFadeAction_Storage {
}
