using UnityEngine;
using System;

/// <summary>
/// Earned once every listed opponent has at least one defeat recorded in any league. An empty list
/// stays true and is earned at once.
/// </summary>
public class FightOpponentsBeatenAward : Award {
	public GlatorianID[] opponents;
	
	public override bool unlocked {
		get {
			PlayerProfile currentProfile = PlayerProfileController.get.currentProfile;
			
			bool beatenAll = true;
			
			foreach( GlatorianID opponent in opponents ) {
				int opponentIndex = 0;
				foreach( GlatorianID id in Enum.GetValues(typeof(GlatorianID)) ) {
					if( id == opponent ) break;
					opponentIndex++;
				}
				
				// Adds up every row of this opponent's column. The loop stops at the first
				// opponent with a total of zero.
				int timesDefeated = 0;
				for( int i = 0; i < currentProfile.fightOpponentDefeatedCount.GetLength(0); i++ ) {
					for( int j = 0; j < currentProfile.fightOpponentDefeatedCount.GetLength(1); j++ ) {
						if( j == opponentIndex ) {
							timesDefeated += currentProfile.fightOpponentDefeatedCount[i, j];
						}
					}
				}
				
				if( timesDefeated == 0 ) {
					beatenAll = false;
					break;
				}
			}
				
			return beatenAll;
		}
	}
}
