/*
 * Earned when InfoController's NPC_Layer_Done variable exists and, rounded to the nearest whole
 * number, is at least goal. A missing variable means it is not earned.
 */
using UnityEngine;
using System.Collections;

public class ConversationTopicsAward : Award {
	public int goal;
	
	public override bool unlocked {
		get {
			Hashtable infoControllerVariables = InfoController.get.variables;
			
			return (infoControllerVariables.ContainsKey("NPC_Layer_Done") &&
				(Mathf.RoundToInt((float)infoControllerVariables["NPC_Layer_Done"]) >= goal));
		}
	}
}
