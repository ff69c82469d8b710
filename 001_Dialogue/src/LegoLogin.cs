/*
 * At startup, picks the save storage location by whether the game runs as a web player. It then
 * loads the saved game and moves to the next scene in build order once that load reports back.
 */
using UnityEngine;

public class LegoLogin : MonoBehaviour {

	void Start () {
		if(GameController.isWebPlayer) {
			Storage.location = StorageLocation.LEGO;
		} else {
			Storage.location = StorageLocation.FILE;
		}

		Storage.Execute(new StorageOperation.SimpleLoadGame(), OnSimpleLoadGameExecuted);
	}
	
	void OnSimpleLoadGameExecuted(StorageOperation.Operation o) {
		LevelLoader.get.Load(Application.loadedLevel + 1);	
	}
}
