using UnityEngine;
using System.Collections;

/**
 * A sample IntroAction that plays an AudioClip at the beginning of an IntroTrack
 */
[AddComponentMenu("Intro/Audio/Play Audio")]
public class PlayAudioIntroAction : IntroAction {
	
	public AudioClip audioClip;
	
	public override IEnumerator Execute () {
		if(audioClip != null) {
			CameraController c = CameraController.get;		//Get the camera object
			if(c.audio == null)								//If it doesn't already include an AudioSource component, add it
				c.gameObject.AddComponent(typeof(AudioSource));
			c.audio.clip = audioClip;						//Specify which clip to play in the camera's AudioSource and start playing the audio
			c.audio.Play();
			yield return new WaitForSeconds(audioClip.length);		//Wait for the duration of the audio clip
			c.audio.Stop();									//Stop playing the audio
		}
		yield break;
	}
	
	public override void Stop() {
		base.Stop();
		CameraController c = CameraController.get;
		if(c.audio != null && c.audio.clip != null) {
			c.audio.Stop();
		}
	}

	public override string GetLabel (bool adv) {
		return (audioClip != null) ? "" + audioClip.name : "No audio";
	}
	
	protected override void OnValidate () {
		base.OnValidate ();
		if(audioClip != null) {
			duration = audioClip.length;
		}
	}
	
	protected override void CheckForErrors (bool verbose) {
		error = false;
		if(audioClip == null) {
			error = true;
			if(verbose) {
				Debug.LogWarning(string.Format("AudioClip is null"));
			}
		}
	}
}
