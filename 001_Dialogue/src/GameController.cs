/*
 * Runs the game loop shared by every scene: a single persistent instance dispatches level-load
 * signals, drives the agents and their puppets each frame, animates two curl sizes, and saves or
 * loads shared game state. Awake keeps the first instance alive across scene loads and destroys
 * later copies. Init then marks the level as just loaded so that the next Update sends its load
 * signals. Listeners subscribe to signalEvent and receive each string passed to SendSignal. As an
 * IStorable, the instance writes and reads the info, profile and award controllers through
 * Storage, pointing the shared Storage.directory at a subfolder for each and restoring it
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour, IStorable {
	
	// public
	public string spawnMissionName = "";
	
	// private 
	private static GameController instance;
	private string _currentMissionName = "";
	
	private bool levelJustLoaded;
	public List<Agent> agents = new List<Agent>();
	/// <summary>
	/// Holds the names of levels loaded since start or the last ClearScene, so FirstLoad is sent
	/// only once per level.
	/// </summary>
	private List<string> loadedLevels = new List<string>();
	
	/// <summary>
	/// Frame number of the last accepted level-load notice, so the flag is set at most once per
	/// frame.
	/// </summary>
	private int lastCall = -1;
	
	// debug
	public string signal = "";
	
	// curl animation
	[HideInInspector] public float leftCurlSize = 0.1f;
	[HideInInspector] public float rightCurlSize = 0.1f;
	/// <summary>
	/// Each curl grows from min to max at curlAnimationSpeed per second and shrinks at 1.33 times
	/// that rate. Going from 0.1 to 0.13 takes about 0.12 s up and 0.09 s down.
	/// </summary>
	private float minCurlSize = 0.1f;
	private float maxCurlSize = 0.13f;
	private float curlAnimationInterval = 2.0f;
	private float curlAnimationSpeed = 0.25f;
	
	// signals
	public event SignalHandler signalEvent;
	
	public static GameController get {
		get {
			// Logs an error and still returns null when no instance has awoken; outside play mode
			// it always returns null.
			if (Application.isPlaying) {
				if (instance == null) {
					Debug.LogError("There is no GameController running, all scenes should include a GameController");
				}
				return instance;
			}  else {
				Debug.LogError("GameController not available in edit mode");
				return null;
			}
		}
	}
	
	public static bool exist {
		get {
			return instance != null;
		}
	}
	
	// Creates the instance if not initialized
	void Awake() {
		// A later copy destroys its GameObject, which Unity does at the end of the frame, and
		// disables itself so its Update does no work before then.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			enabled = false;
		} else {
			instance = this;
			DontDestroyOnLoad(this);
			Init();
		}
	}
	
	private void Init() {
		// Touching the two lazy singletons forces them to load before scene code needs them.
		LocalizationController.get.Touch();
		AssetController.get.Touch();
		
		// Marks the current level as just loaded, so the first Update sends its Load and FirstLoad
		// signals.
		OnLevelWasLoaded(Application.loadedLevel);
		
		// The coroutines are started by name, so the same string can stop them.
		get.StartCoroutine("AnimateLeftCurl");
		get.StartCoroutine("AnimateRightCurl");
	}
	
	public string currentMissionName {
		get {
			return _currentMissionName;
		}
	}
	
	public Agent[] agentsCopy {
		get {
			// Returns a new array on each call, so callers can iterate while the agents list
			// changes.
			return agents.ToArray();	
		}
	}
	
	public static bool isWebPlayer {
		get {
			return (Application.platform == RuntimePlatform.WindowsWebPlayer) || (Application.platform == RuntimePlatform.OSXWebPlayer);
		}
	}
	
	
	private string[] loadedLevelsArray {
		get {
			// The getter returns a copy; the setter replaces the list with a new one holding the
			// given names.
			string[] result = new string[loadedLevels.Count];
			loadedLevels.CopyTo(result);
			return result;
		}
		set {
			loadedLevels = new List<string>();
			foreach (string levelName in value) {
				loadedLevels.Add(levelName);
			}
		}
	}
	
	void OnLevelWasLoaded(int level) {
		// Only the live singleton reacts, and repeated calls in the same frame count once.
		if (instance == this && lastCall != Time.frameCount) {
			levelJustLoaded = true;
			lastCall = Time.frameCount;
		}
	}
	
	void Update() {
		if (levelJustLoaded) {
			levelJustLoaded = false;
			
			// For a level named Town this sends s__TownLoad every time, and s__TownFirstLoad only
			// the first time since start or the last ClearScene.
			SendSignal("s__"+Application.loadedLevelName+"Load");
			
			if (!loadedLevels.Contains(Application.loadedLevelName)) {
				SendSignal("s__"+Application.loadedLevelName+"FirstLoad");
				loadedLevels.Add(Application.loadedLevelName);
			}
		}
		
		// The cutscene flag is reset every frame before the agents run, so it holds only while
		// code keeps setting it each frame.
		CameraController.get.cutscene = false;
		
		ExecuteAgents();
		UpdatePuppets();
	}
	
	private void RestoreTime() {
		Time.timeScale = 1f;
	}
	
	public void SendSignal(string signal) {
		// Does nothing for an empty signal or when nobody is subscribed.
		if (signal != "" && signalEvent != null) {
			signalEvent(signal);
		}
	}
	
	private void ExecuteAgents() {
		bool change = false;
		
		// The agents are executed until no agents where affected during the execution
		do {
			change = false;
			// Iterates a copy, so agents may add or remove entries during Execute, and the |=
			// operator still calls Execute on every agent in a pass. The loop ends only after a
			// full pass in which every agent returns false.
			foreach (Agent agent in agentsCopy) {
				change |= agent.Execute();
			}
		} while (change);
	}
	
	private void UpdatePuppets() {
		// Iterates the live list, so UpdatePuppet must not add or remove agents.
		foreach (Agent a in agents) {
			a.UpdatePuppet();	
		}
	}
	
	public void ClearScene() {
		// should probably not clear meta objects
		GameObject[] metaObjects = {
			gameObject,
			CookieCutter.get.gameObject,
			PlayerProfileController.get.gameObject,
			GUIController.get.gameObject,
			CameraController.get.gameObject,
			AudioController.get.gameObject,
			
			Storage.engineGameObject,
			LevelLoader.get.gameObject
		};
		
		// Destroys every GameObject not under one of the meta objects above, keeping the
		// controllers that outlive scene changes.
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject))) {
			if (!Utilities.isDescendentOf(go, metaObjects)) {
				// static classes like InfoController should take care of their own destruction
				Destroy(go);
			}
		}
		
		// Dropping all subscribers and the level history makes the next level load send FirstLoad
		// again to new subscribers.
		signalEvent = null;
		loadedLevels = new List<string>();
		_currentMissionName = "";
		
		InfoController.get.Clear();
		GUIController.get.Clear();
		CameraController.get.Clear();
	}
	
	public void QuitApplication() {
	    // Web player builds cannot quit, so a script is evaluated in the page and then called to
	    // navigate away; other platforms quit directly.
	    if( Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer ) {
			// http://forum.unity3d.com/viewtopic.php?p=558289#558289
			Application.ExternalEval("function CloseQuitExit() { document.location = 'http://www.studio.example'; }");
			Application.ExternalCall("CloseQuitExit", new object[0]);
		}
		else  {
			Application.Quit();
		}
		
		// Application.Quit is ignored in the editor, so this log reports the call.
		if (Application.isEditor) {
			Debug.Log("If this was a real build, the application had now been closed.");	
		}
	}
	
	[ContextMenu("SendSignal")]
	private void DoSend() {
		if (Application.isPlaying) {
			SendSignal(signal);
		}
	}
	
	
	private IEnumerator AnimateLeftCurl() {
		while (true) {
			// Waits 2.0 to 2.2 seconds, the extra being up to 10% of the interval. It then grows
			// the curl one frame at a time, clamped at maxCurlSize.
			yield return new WaitForSeconds(curlAnimationInterval + curlAnimationInterval * (Random.value * 0.1f));
			while (leftCurlSize < maxCurlSize) {
				leftCurlSize = Mathf.Min(leftCurlSize+(Time.deltaTime * curlAnimationSpeed), maxCurlSize);
				yield return 0;
			}
			
			// wait a bit before sliding the curl back down
			yield return new WaitForSeconds(0.2f);
				
			while (leftCurlSize > minCurlSize) {
				// Shrinks faster than it grew and is clamped at minCurlSize. The cycle repeats for
				// as long as the object lives.
				leftCurlSize = Mathf.Max(leftCurlSize-(Time.deltaTime * curlAnimationSpeed*1.33f), minCurlSize);
				yield return 0;
			}	
		}
	}
	
	private IEnumerator AnimateRightCurl() {
		while (true) {
			// Runs the same cycle as the left curl with its own random delay, so the two curls
			// drift out of step.
			yield return new WaitForSeconds(curlAnimationInterval + curlAnimationInterval * (Random.value * 0.1f));
			while (rightCurlSize < maxCurlSize) {
				rightCurlSize = Mathf.Min(rightCurlSize+(Time.deltaTime * curlAnimationSpeed), maxCurlSize);
				yield return 0;
			}
			
			// wait a bit before sliding the curl back down
			yield return new WaitForSeconds(0.2f);
				
			while (rightCurlSize > minCurlSize) {
				rightCurlSize = Mathf.Max(rightCurlSize-(Time.deltaTime * curlAnimationSpeed*1.33f), minCurlSize);
				yield return 0;
			}
		}
	}
	
	public string storageID {
		get {
			// The class's type name identifies this object to Storage.
			return this.GetType().ToString();
		}
	}
	
	/// <summary>
	/// The returned table is always empty, because saving works by side effect: the info, profile
	/// and award controllers are written to the Info, Profile and Awards subfolders of the current
	/// Storage.directory, which is restored at the end.
	/// </summary>
	public Hashtable storageData {
		get {
			Hashtable data = new Hashtable();
			
			string originaleDirectory = Storage.directory;
			
			// store shared information
			// info
			Storage.directory = originaleDirectory + "Info";
			Storage.Save(InfoController.get);
			
			// profile
			Storage.directory = originaleDirectory + "Profile";
			Storage.Save(PlayerProfileController.get.currentProfile);
			
			// awards
			Storage.directory = originaleDirectory + "Awards";
			Storage.Save(AwardController.get);
			
			
			Storage.directory = originaleDirectory;
			
			return data;
		}
		set {
			// Loads the same three controllers from the same subfolders and ignores the assigned
			// table.
			string originaleDirectory = Storage.directory;
			
			Storage.directory = originaleDirectory + "Info";
			Storage.Load(InfoController.get);
			
			Storage.directory = originaleDirectory + "Profile";
			Storage.Load(PlayerProfileController.get.currentProfile);
			
			Storage.directory = originaleDirectory + "Awards";
			Storage.Load(AwardController.get);
			
			Storage.directory = originaleDirectory;
		}
	}
	
	public Hashtable storageDataDefaults {
		get {
			// Reading this resets the three shared controllers to their own defaults and returns
			// an empty table.
			Hashtable data = new Hashtable();
			
			InfoController.get.storageData = InfoController.get.storageDataDefaults;
			PlayerProfileController.get.storageData = PlayerProfileController.get.storageDataDefaults;
			AwardController.get.storageData = AwardController.get.storageDataDefaults;
			
			return data;
		}
	}
	
	/// <summary>
	/// Restores agents and the camera once LevelLoader finishes loading. The table must hold a bool
	/// under agents and, when it is true, agents.Count plus one agents[i].storageID per agent. Each
	/// ID is matched against existing agents' names, skipping destroyed ones, and a new GameObject
	/// with an Agent is created when none matches. Agents load from Agents/&lt;name&gt;, the camera
	/// loads from Camera one frame later, and Storage.directory ends at the current profile's
	/// directory.
	/// </summary>
	private IEnumerator LoadTheRest(Hashtable value) {
		// wait for the level load to finish
		while (LevelLoader.get.isLoading) {
			yield return 0;	
		}
		
		// load agents
		string originaleDirectory = Storage.directory;
		Storage.directory = originaleDirectory;
		
		if ((bool) value["agents"]) {
			int numberOAgents = (int) value["agents.Count"];
			
			for (int i = 0; i < numberOAgents; i++) {
				string name = (string) value["agents["+i+"].storageID"];
				
				
				// does it already exist?
				Agent agent = null;
				// The agent == null condition stops the search at the first match.
				for (int j = 0; j < agents.Count && agent == null; j++) {
					Agent currentAgent = agents[j];
					if (currentAgent != null && name == currentAgent.name) {
						agent = agents[j];		
					}
				}
				
				if (agent == null) {
					GameObject agentObject = new GameObject(name);
					agent = (Agent) agentObject.AddComponent(typeof(Agent));
				}
				
				Storage.directory = originaleDirectory + "Agents/" + name;
				Storage.Load(agent);
			}
		}
		
		yield return 0;
		
		// camera
		Storage.directory = originaleDirectory + "Camera";
		Storage.Load(CameraController.get);
		
		Storage.directory = PlayerProfileController.get.currentProfile.profileDirectory;
		yield break;
	}
}
