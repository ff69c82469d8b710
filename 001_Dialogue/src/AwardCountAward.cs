/*
 * Earned when the count of already unlocked awards reaches goal.
 */
using UnityEngine;

public class AwardCountAward : Award {
	public int goal;
	
	public override bool unlocked {
		get {
			return AwardController.get.unlockedAwards.Count >= goal;
		}
	}
}
