using UnityEngine;
using System.Collections;

/**
 * An IntroAction that plays a video file at the beginning of an IntroTrack
 */
[AddComponentMenu("Intro/Video/Play Video")]
public class PlayVideoIntroAction : IntroAction {
	
	public MovieTexture videoClip;								//The movie to play

	public bool fullscreen = true;								//Whether or not to show the video fullscreen
	public float scale = 1.0f;									//The dimensions of the video if not fullscreen
	
	public override IEnumerator Execute () {
		track.PlayVideo(videoClip, fullscreen, scale);			//Play the video in the IntroTrack independently from its audio
		yield return new WaitForSeconds(duration);				//Wait for the desired duration
		track.PlayVideo(null, fullscreen, 1.0f);					//Stop playing the video
	}
	
	public override void Stop() {
		base.Stop();
		if(track != null) {
			track.PlayVideo(null, fullscreen, scale);			//If a track has been specified, stop playing the video in it
		}
	}

	public override string GetLabel (bool adv) {
		return (videoClip != null) ? ""+videoClip.name : "No video";
	}
	
	protected override void CheckForErrors (bool verbose) {
		error = false;
		if(videoClip == null) {									//If no video is specified, flag an error
			error = true;
			if(verbose) {
				Debug.LogWarning(string.Format("Video clip is null"));
			}
		}
	}
	
	protected override void OnValidate () {
		base.OnValidate ();
		if(videoClip && videoClip.audioClip != null) {			//If the video has an associated audio clip, set the
			duration = videoClip.audioClip.length;				//duration of this action to the duration of the clip
		}
		scale = Mathf.Clamp(scale, 0.0f, fullscreen ? 1.0f : float.PositiveInfinity);  //Keep the video scale positive and, when fullscreen, <= 1
	}
}
