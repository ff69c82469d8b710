using UnityEngine;

/// <summary>
/// Compares one fight statistic from the profile against goal. The stat is read only after at least
/// one won fight, by the same count FightsWonAward uses; with no won fight it is never earned.
/// </summary>
public class FightStatsAward : Award {
	public Stat stat;
	public Comparison mustBe;
	public float goal;
	
	public enum Stat {
		HEALTH, DAMAGE_TAKEN, LIGHT_HITS, HEAVY_HITS, THORNAX_HITS, TOTAL_HITS, DODGES, PARRIES, THORNAX_SHOTS,
		TAUNTS, BACKROLLS, ONE_HIT_DAMAGE, HEALED, HITS_SUCCEEDED
	}
	
	public enum Comparison {
		EQUAL_TO_OR_HIGHER,
		LOWER_THAN
	}
	
	public override bool unlocked {
		get {
			PlayerProfile currentProfile = PlayerProfileController.get.currentProfile;
			
			if( currentProfile.GetFightCount(true, false) > 0 ) {
				// Most stats read a "most" record, but TOTAL_HITS reads the lowest hits in a won
				// fight. HITS_SUCCEEDED, and any stat not listed, falls through to the
				// hits-succeeded percentage.
				float playerStat =
					stat == Stat.HEALTH ? currentProfile.mostFightWonHealth :
					stat == Stat.DAMAGE_TAKEN ? currentProfile.mostFightWonDamageTaken :
					stat == Stat.LIGHT_HITS ? currentProfile.mostFightLightHits :
					stat == Stat.HEAVY_HITS ? currentProfile.mostFightHeavyHits :
					stat == Stat.THORNAX_HITS ? currentProfile.mostFightThornaxHits :
					stat == Stat.TOTAL_HITS ? currentProfile.lowestFightWonHits :
					stat == Stat.DODGES ? currentProfile.mostFightDodges :
					stat == Stat.PARRIES ? currentProfile.mostFightParries :
					stat == Stat.THORNAX_SHOTS ? currentProfile.mostFightThornaxShots :
					stat == Stat.TAUNTS ? currentProfile.mostFightTaunts :
					stat == Stat.BACKROLLS ? currentProfile.mostFightBackrolls :
					stat == Stat.ONE_HIT_DAMAGE ? currentProfile.mostFightOneHitDamagePercent :
					stat == Stat.HEALED ? currentProfile.mostFightHeal :
						currentProfile.mostFightHitsSucceededPercent;
				
				// LOWER_THAN is strict. With goal 10, a stat of 10 passes EQUAL_TO_OR_HIGHER but
				// fails LOWER_THAN.
				return (mustBe == Comparison.EQUAL_TO_OR_HIGHER ? playerStat >= goal : playerStat < goal);
			}
			
			return false;
		}
	}
}
