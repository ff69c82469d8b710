using UnityEngine;
using System.Collections;

/// <summary>
/// This script plays a sound while the mouse is over the object.
/// </summary>
public class SoundOnMouseOver : MonoBehaviour
{
	public string clipName = "";
	private string clipId = "";
	
	void Start()
	{
		clipId = clipName + "_" + Random.value;
	}
	
	void OnMouseEnter()
	{
		if (!GUIController.get.waitingForUser)
		{
			//Play the sound
			if (!AudioController.get.IsPlaying(clipId))
			{
				AudioController.get.PlaySound(clipId, clipName, false);
			}
			
			//Fade in
			StartCoroutine("FadeIn");
		}
	}
	
	void OnMouseExit()
	{
		if (AudioController.get.IsPlaying(clipId))
		{
			//Fade out
			StartCoroutine("FadeOut");
		}
	}
	
	IEnumerator FadeIn()
	{
		//Stop the running fade co-routine
		StopCoroutine("Fade");
		
		yield return StartCoroutine("Fade", FadeType.FADE_IN);
	}
	
	IEnumerator FadeOut()
	{
		//Stop the running fade co-routine
		StopCoroutine("Fade");
		
		yield return StartCoroutine("Fade", FadeType.FADE_OUT);
		
		//Stop the sound from playing
		AudioController.get.StopSound(clipId);
	}
	
	IEnumerator Fade(FadeType fading)
	{
		float fadeTime = 0.5f;
		float tStart = 0, tNow = 0;
		float fromVol = fading == FadeType.FADE_IN ? 0.0f : 1.0f, toVol = fading == FadeType.FADE_IN ? 1.0f : 0.0f;

		tStart = Time.realtimeSinceStartup;
		
		while(fadeTime > tNow)
		{
			tNow = Time.realtimeSinceStartup - tStart;
			AudioController.get.SetSoundVolume(clipId, Mathf.Lerp(fromVol, toVol, tNow / fadeTime));
			yield return 0;
		}
	}
}
