/*
 * Adds spikesWon across all of the current profile's avatars and is earned when the total reaches
 * goal.
 */
using UnityEngine;

public class SpikesWonAward : Award {
	public int goal;
	
	public override bool unlocked {
		get {
			int amountOfSpikesWon = 0;
			
			foreach( GlatorianAvatarInfo glatorian in PlayerProfileController.get.currentProfile.avatars ) {
				amountOfSpikesWon += glatorian.spikesWon;
			}
			
			return amountOfSpikesWon >= goal;
		}
	}
}
