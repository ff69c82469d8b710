/*
 * Counts wins against one chosen opponent, or against all of them, from the profile's defeat
 * table, where rows are leagues and columns are opponents. ALL_LEAGUES compares the sum of every
 * matching cell with goal. SAME_LEAGUE compares the largest single cell.
 */
using UnityEngine;
using System;

public class FightOpponentBeatenAward : Award {
	public GlatorianID opponent;
	public bool anyOpponent;
	public League league;
	public int goal;
	
	public enum League {
		ALL_LEAGUES,
		SAME_LEAGUE
	}
	
	public override bool unlocked {
		get {
			PlayerProfile currentProfile = PlayerProfileController.get.currentProfile;
			
			int opponentIndex = 0;
			// Turns the enum value into its position in declaration order, which is its column
			// index. For example, the third value gives 2.
			if( !anyOpponent ) {
				foreach( GlatorianID id in Enum.GetValues(typeof(GlatorianID)) ) {
					if( id == opponent ) break;
					opponentIndex++;
				}
			}
			
			int totalWins = 0;
			int mostWinsInOneCell = 0;
			// Example: with counts 2 and 3 for the opponent in two rows, the sum is 5 and the
			// maximum is 3.
			for( int i = 0; i < currentProfile.fightOpponentDefeatedCount.GetLength(0); i++ ) {
				for( int j = 0; j < currentProfile.fightOpponentDefeatedCount.GetLength(1); j++ ) {
					if( anyOpponent || j == opponentIndex ) {
						totalWins += currentProfile.fightOpponentDefeatedCount[i, j];
						mostWinsInOneCell = Mathf.Max(mostWinsInOneCell, currentProfile.fightOpponentDefeatedCount[i, j]);
					}
				}
			}
			
			return ((league == League.ALL_LEAGUES ? totalWins : mostWinsInOneCell) >= goal);
		}
	}
}
