/*
 * Counts how many of six fixed NPC names have their NPC_Speak_ variable set in InfoController. It
 * is earned when that count reaches goal, so the largest count possible is 6.
 */
using UnityEngine;

public class ConversationPersonsAward : Award {
	public int goal;
	
	private static string[] NPC_NAMES = { "Atakus", "Berix", "Metus", "Raanu", "Tarduk", "Zesk" };
	
	public override bool unlocked {
		get {
			int haveBeenSpokenTo = 0;
			
			foreach( string name in NPC_NAMES ) {
				if( InfoController.get.IsVariableSet("NPC_Speak_" + name) ) {
					haveBeenSpokenTo++;
				}
			}
			
			return haveBeenSpokenTo >= goal;
		}
	}
}
