/*
 * Earned when the fight count with both flags true reaches goal.
 */
using UnityEngine;

public class FightsFoughtAward : Award {
	public int goal;
	
	public override bool unlocked {
		get {
			return PlayerProfileController.get.currentProfile.GetFightCount(true, true) >= goal;
		}
	}
}
