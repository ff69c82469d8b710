/*
 * Earned when the fight count with flags true and false reaches goal.
 */
using UnityEngine;

public class FightsWonAward : Award {
	public int goal;
	
	public override bool unlocked {
		get {
			return PlayerProfileController.get.currentProfile.GetFightCount(true, false) >= goal;
		}
	}
}
