/*
 * Unlocks an award once at least one avatar in the current profile reaches the stat goals, either
 * all four at once or any one of them depending on awardIf. When onlyCountAddedStats is set, the
 * check uses addedStats instead of the total stats.
 */
using UnityEngine;

public class StatsAward : Award
{
	public enum Condition
	{
		ALL_GOALS_MET,
		ANY_GOAL_MET
	}
	
	public Condition awardIf = Condition.ALL_GOALS_MET;
	public bool onlyCountAddedStats = false;
	public int agilityGoal = 0;
	public int strengthGoal = 0;
	public int toughnessGoal = 0;
	public int mindGoal = 0;
	
	public override bool unlocked
	{
		get
		{
			bool goalsMet = false;
			
			foreach (GlatorianInfo gi in PlayerProfileController.get.currentProfile.avatars)
			{
				GlatorianStats stats = (!onlyCountAddedStats)?(gi.stats):(gi.addedStats);
				
				switch (awardIf)
				{
				case Condition.ALL_GOALS_MET:
					goalsMet = stats.agility >= agilityGoal && stats.strength >= strengthGoal && stats.toughness >= toughnessGoal && stats.mind >= mindGoal;
					break;
				case Condition.ANY_GOAL_MET:
					// With every goal left at 0, any stat of 0 or more meets this, so the award
					// unlocks for any avatar.
					goalsMet = stats.agility >= agilityGoal || stats.strength >= strengthGoal || stats.toughness >= toughnessGoal || stats.mind >= mindGoal;
					break;
				}
				
				// Stops at the first avatar that qualifies; with no avatars the result stays
				// false.
				if (goalsMet)
				{
					break;
				}
			}
	
			return goalsMet;
		}
	}
}
