/*
 * At startup, picks the save storage location by whether the game runs as a web player. It then
 * loads the saved game and moves to the next scene in build order once that load reports back.
 */
using UnityEngine;
using System.Collections;

public class LegoLogin : MonoBehaviour {

	IEnumerator Start () {
		if(GameController.isWebPlayer) {
			Storage.location = StorageLocation.LEGO;
		} else {
			Storage.location = StorageLocation.FILE;
		}

		// the level's fade-in sets the master volume until it ends, so the saved volume is loaded after it
		while(LevelLoader.get.isFading) {
			yield return 0;
		}
		Storage.Execute(new StorageOperation.SimpleLoadGame(), OnSimpleLoadGameExecuted);
	}
	
	void OnSimpleLoadGameExecuted(StorageOperation.Operation o) {
		LevelLoader.get.Load(Application.loadedLevel + 1);	
	}
}
