/*
 * Inspector component that builds a CameraFadeAction from its fields and reports the fade time as
 * its duration.
 */
using UnityEngine;

[AddComponentMenu("Camera/Cutscene/Actions/Fade")]
public class CameraFadeActionComponent : AgentActionComponent {
	
	public FadeType type = FadeType.FADE_OUT;
	public Color color = Color.black;
	public float time = 2f;
	
	public override AgentAction GetAction(){
		return new CameraFadeAction(type, color, time); 
	}
	
	public override float GetExecutionTime (ref Vector3 position) {
		return time;
	}
	
	protected override void OnValidate () {
		base.OnValidate();
		// Only negative times are corrected; they become 0.
		time = Mathf.Clamp(time, 0, Mathf.Infinity);
	}
	
	public override string GetLabel(bool adv) {
		return adv ? string.Format("{0} in {1}", type, time) : "Fade Camera";	
	}
}
