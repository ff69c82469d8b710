/*
 * Compares the profile's lowest opponent score in a won spike game with goal. LOWER_THAN is
 * strict, so with goal 5 a score of 5 does not pass. Unlike the fight stats, there is no won-game
 * check first.
 */
using UnityEngine;

public class SpikeStatsAward : Award {
	public Stat stat;
	public Comparison mustBe;
	public float goal;
	
	public enum Stat {
		OPPONENT_SCORE
	}
	
	public enum Comparison {
		EQUAL_TO_OR_HIGHER,
		LOWER_THAN
	}
	
	public override bool unlocked {
		get {
			PlayerProfile currentProfile = PlayerProfileController.get.currentProfile;
			
			float playerStat = currentProfile.lowestSpikeWonOpponentScore;
			
			return (mustBe == Comparison.EQUAL_TO_OR_HIGHER ? playerStat >= goal : playerStat < goal);
		}
	}
}
