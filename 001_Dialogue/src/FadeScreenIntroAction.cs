using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Not just a 'Camera Effect'
/// </summary>
[AddComponentMenu("Intro/Screen Effects/Fade Screen")]
public class FadeScreenIntroAction : IntroAction {
	public FadeType fading = FadeType.FADE_OUT;
	public Color color = Color.black;
	override public IEnumerator Execute() {
		switch (fading) {
		case FadeType.FADE_OUT:
			// Fake a sequence type action, both the camera and the local actions need to have their fade over time.
			CameraController.get.FadeOut(duration, color);
			GUIController.get.Fade (fading, duration);
			break;
		case FadeType.FADE_IN:
			CameraController.get.FadeIn (duration);
			GUIController.get.Fade (fading, duration);
			break;
		default:
			Debug.LogWarning (string.Format ("FadeType not handled: {0}", fading));
			break;
		}
		// For constant fading effects, let it run its course, otherwise let the time of fading dictate its time of operation
		yield return new WaitForSeconds (duration);
	}

	override public void Stop() {
		base.Stop();
		CameraController.get.FadeIn (0f);
		GUIController.get.Fade (FadeType.FADE_IN, 0);
	}

	override public string GetLabel(bool adv) { return "Fade " + (fading == FadeType.FADE_IN ? "in" : "out"); }

	override protected void CheckForErrors (bool verbose)
	{
		error = false;

		switch (fading) {
		case FadeType.FADE_OUT: break;
		case FadeType.FADE_IN: break;
		default:
			error = true;
			if (verbose) {
				Debug.LogWarning (string.Format ("FadeType not handled: {0}", fading));
			}
			break;
		}
	}
}
