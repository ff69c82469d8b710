/*
 * Earned if any avatar has completed the fight game, or if its best opponent's league comes after
 * the chosen league in enum order.
 */
using UnityEngine;

public class LeagueCompletedAward : Award {
	public GlatorianLeague.ID league;
	
	public override bool unlocked {
		get {
			bool leagueCompleted = false;
			
			foreach( GlatorianAvatarInfo avatarInfo in PlayerProfileController.get.currentProfile.avatars ) {
				if( avatarInfo.fightGameCompleted || avatarInfo.bestFightOpponent.league > league ) {
					leagueCompleted = true;
					break;
				}
			}
			
			return (leagueCompleted);
		}
	}
}
