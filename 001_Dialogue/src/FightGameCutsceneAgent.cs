/*
 * Reports this agent as in scene only while the loaded scene is listed among the fight arena
 * scenes.
 */
using UnityEngine;

public class FightGameCutsceneAgent : Agent {
	public override bool inScene {
		get {
			return System.Array.IndexOf(Globals.fightArenaScenes, Application.loadedLevelName) != -1;
		}
	}
}
