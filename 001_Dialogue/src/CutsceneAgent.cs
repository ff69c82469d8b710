/*
 * Marks the camera as being in a cutscene whenever actions are queued, then runs the normal agent
 * step.
 */
using UnityEngine;
[AddComponentMenu("Agents/Agent (Cutscene)")]
public class CutsceneAgent : Agent {
	
	public override bool Execute () {
		if (actionQueue.Count > 0) {
			CameraController.get.cutscene = true;
		}
		
		return base.Execute ();
	}
}
