/*
 * Plays music in stages through AudioController IDs. Start runs the optional intro, then starts
 * the loop under "Soundtrack" and stops the intro. PlayExtro stops both and plays the extro once.
 * An empty name or a missing clip skips its stage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Soundtrack : MonoBehaviour {

	public float volume = 1f;

	// Intro (optional)
	public string introSoundName = "";

	// Loop
	public string loopSoundName = "";

	// Extro (optional)
	public string extroSoundName = "";

	void Start () {
		StartCoroutine(PlayIntro());
	}

	IEnumerator PlayIntro () {

		if(introSoundName != "") {

			AudioClip introSound = AssetController.get.GetAudioClipByName(introSoundName);

			if(introSound != null) {
				// The intro plays looping so it does not end before the loop takes over; the wait
				// ends 0.2 s early, for example 9.8 s for a 10 s clip, and never drops below 0.
				AudioController.get.PlaySound("SoundtrackIntro", introSound, true, volume);
				yield return new WaitForSeconds(Mathf.Max(0f, introSound.length - 0.2f));
			}
		}

		StartCoroutine(PlayLoop());
	}

	IEnumerator PlayLoop () {

		if(loopSoundName != "") {

			AudioClip loopSound = AssetController.get.GetAudioClipByName(loopSoundName);

			if(loopSound != null) {
				AudioController.get.PlaySound("Soundtrack", loopSound, true, volume);
				// The intro is stopped only after the loop has started, so the two briefly
				// overlap.
				AudioController.get.StopSound("SoundtrackIntro");
			}
		}

		yield return 0;
	}

	/// <summary>
	/// Callers start this as a coroutine and can wait on it for the extro's length; with an empty
	/// extro name nothing is stopped and it ends at once.
	/// </summary>
	public IEnumerator PlayExtro () {

		if(extroSoundName != "") {

			AudioController.get.StopSound("SoundtrackIntro");
			AudioController.get.StopSound("Soundtrack");

			AudioClip extroSound = AssetController.get.GetAudioClipByName(extroSoundName);

			if(extroSound != null) {
				AudioController.get.PlaySound("Soundtrack", extroSound, false, volume);
				yield return new WaitForSeconds(extroSound.length);
			}
		}

		yield break;
	}
}
