using UnityEngine;

/**
 * Scripted class that controls the intro movie played before the level starts.
 */
public class IntroPlayer : MonoBehaviour {
	
	private IntroTrack[] tracks;
	public string introState = "Intro";
	
	private void Start () {
		Execute();
	}
	
	private void Update () {
		bool stop = Input.GetKeyDown("escape") ||
			Input.GetKeyDown("space") ||
			Input.GetMouseButtonDown(0) ||
			Input.GetMouseButtonDown(1);				//If any key is pressed, stop the movie playback

		bool finished = true;
		for(int i = 0; i < tracks.Length && finished != false; i++)
			finished = finished && !tracks[i].isExecuting;

		if(stop || finished) {
			Stop();
		}
	}
	
	private void Init() {
		
		Component[] comps = gameObject.GetComponentsInChildren(typeof(IntroTrack));	//Get all of the IntroTracks defined as children
		if(comps != null) {
			tracks = new IntroTrack[comps.Length];
			for(int i = 0; i < comps.Length; i++) {									//Cache them in an array			
				tracks[i] = comps[i] as IntroTrack;
			}
		} else {
			Debug.LogWarning("Please add some IntroTracks as child GameObjects", this);
		}
	}
	
	private void Execute() {														//Initialize intro tracks and start executing them
		Init();
		if(tracks != null) {
			Debug.Log("Playing intro");
			Screen.showCursor = false;
			System.Array.Sort(tracks);												//Sort track so that they are executed in order
			foreach(IntroTrack t in tracks) {
				t.Init("s_"+introState);
				t.Execute();
			}
		}
	}
	
	private void Stop () {															//Stop the intro track and execution and load the next level
		if(tracks != null) {
			foreach(IntroTrack t in tracks) {
				t.Stop();
			}
			Screen.showCursor = true;
			Debug.Log("Intro stopped. Loading next scene.");
			LevelLoader.get.Load(Mathf.Max(Application.loadedLevel, 0) + 1);		//Load the next level down the sequence
			enabled = false;														//Kill this script
		}
	}
}
