using UnityEngine;
using System.Collections;

/**
 * A portion of an IntroState that can be executed independently from all other Actions.
 */
public class IntroAction : TimelineComponent {

	public float duration = 2;								//Duration of the action
	protected IntroTrack track;								//The IntroTrack to which the action belongs
	
	public virtual void Init(IntroTrack track) {			//Inits the action
		this.track = track;
	}
	
	public virtual IEnumerator Execute() {
		yield return 0;
	}
	
	public virtual void Stop() {							//Notifies the action that its IntroTrack has stopped executing (
		base.StopCoroutine("Execute");						//so that the action can clean up after itself)
	}
	
	public override float GetExecutionTime(ref Vector3 position) {	//Return the duration of the action
		CheckForErrors(false);
		return duration;
	}
	
	public override string GetLabel(bool adv) {						//Returns a label that is rendered in the track's editor to specify
		return this.GetType().ToString();							//the type of the action
	}
	
	protected override void OnValidate() {								//Keeps the action's duration within specified bounds
		base.OnValidate ();
		duration = Mathf.Max(0.0f, duration);
	}
}
