/*
 * Earned when the fight count with flags false and true reaches goal.
 */
using UnityEngine;

public class FightsLostAward : Award {
	public int goal;
	
	public override bool unlocked {
		get {
			return PlayerProfileController.get.currentProfile.GetFightCount(false, true) >= goal;
		}
	}
}
