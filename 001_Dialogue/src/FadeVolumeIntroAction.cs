/*
 * Fades the global audio volume from 0 to 1 or from 1 to 0 over duration as a coroutine, setting
 * AudioListener.volume each frame from unscaled real time, so the fade never starts from the
 * current volume.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fade volume.
/// </summary>
[AddComponentMenu("Intro/Audio Effects/Fade Volume")]
public class FadeVolumeIntroAction : IntroAction {
	public FadeType fading;
	
	override public IEnumerator Execute () {
		float fadeStartTime = Time.realtimeSinceStartup;
		float target = (fading == FadeType.FADE_IN) ? 1f : 0f;
		float start = ( (fading == FadeType.FADE_IN) ? 0f : 1f );

		float elapsed;
		do {
			elapsed = Time.realtimeSinceStartup - fadeStartTime;

			// Lerp clamps the ratio, so overshooting on the last frame lands exactly on target;
			// duration 2 at elapsed 1 gives 0.5.
			AudioListener.volume = Mathf.Lerp(start, target, elapsed / duration);

			yield return 0;
		} while (elapsed < duration);
	}

	override public void Stop() {
		base.Stop();
	}

	override public string GetLabel(bool adv) { return "Fade " + ( (fading == FadeType.FADE_IN) ? "in" : "out"); }

	override protected void CheckForErrors (bool verbose)
	{
		error = false;
		switch (fading) {
		case FadeType.FADE_IN :
		case FadeType.FADE_OUT :
			break;
		default :
			error = true;
			if (verbose) {
				Debug.LogWarning (string.Format ("FadeType not handled: {0}", fading));
			}
			break;
		}
	}
}
