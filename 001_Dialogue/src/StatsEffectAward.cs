/*
 * Unlocks an award once a single avatar in the current profile reaches every derived combat goal
 * at once, using InfoController's Calc methods on that avatar's full stats. A goal of zero is met
 * by any non-negative value.
 */
using UnityEngine;

public class StatsEffectAward : Award
{
	public int lightDamageGoal = 0;
	public int heavyDamageGoal = 0;
	public int healthGoal = 0;
	public int thornaxReductionGoal = 0;
	public int thornaxDamageGoal = 0;
	
	public override bool unlocked
	{
		get
		{
			bool goalsMet = false;
			
			foreach (GlatorianInfo gi in PlayerProfileController.get.currentProfile.avatars)
			{
				float lightDamage = InfoController.get.CalcLightDamage(gi.stats);
				float heavyDamage = InfoController.get.CalcHeavyDamage(gi.stats);
				float health = InfoController.get.CalcHealth(gi.stats);
				float thornaxReduction = InfoController.get.CalcThornaxDamageReduction(gi.stats);
				float thornaxDamage = InfoController.get.CalcThornaxDamage(gi.stats);
				
				// The goals are ints compared against float results, so a light damage of 5.5
				// meets a goal of 5 but not a goal of 6.
				goalsMet = lightDamage >= lightDamageGoal && heavyDamage >= heavyDamageGoal && health >= healthGoal && thornaxReduction >= thornaxReductionGoal && thornaxDamage >= thornaxDamageGoal;
				
				// goalsMet is reassigned for each avatar, so only the avatar that ends the loop
				// decides the result; with no avatars it stays false.
				if (goalsMet)
				{
					break;
				}
			}
	
			return goalsMet;
		}
	}
}
