/*
 * Keeps one HeightMesh per scene, gathered from this object's children, and returns the mesh for
 * the current scene or a given one. The first access through get finds the instance in the scene,
 * builds the table and keeps the object across scene loads. Keys are each scene's ToString text,
 * so the no-argument lookups find a mesh only when that text equals the loaded level name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Height finder.
/// 
/// Maintains subscenes HeightMesh collections. This is used to determain the y height
/// of objects in the scene.
/// </summary>
public class HeightFinder : MonoBehaviour {
	
	private static HeightFinder instance;
	
	private Dictionary<string, HeightMesh> heightMeshes;
	public Scene draw;
	public float triangleScale = 1f;
	
	public static HeightFinder get {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(HeightFinder)) as HeightFinder;
				if (instance != null) {
					instance.Init();
					DontDestroyOnLoad(instance);
				} else {
					// Without a HeightFinder in the scene this logs an error and get returns null.
					Debug.LogError(string.Format("No height finder found in scene"));
				}
			}
			return instance;
		}
	}
	
	void Awake() {
		if (instance != null && instance != this) {
			
			Destroy(this.gameObject);
			enabled = false;
		}
	}
	
	[ContextMenu("Recalculate all height meshes")]
	private void Init() {
		heightMeshes = new Dictionary<string, HeightMesh>();
		
		// Includes inactive children and moves each mesh to the ignore-raycast layer. For a scene
		// listed twice, only the first mesh is initialized and kept.
		foreach (HeightMesh heightMesh in GetComponentsInChildren(typeof(HeightMesh), true)) {
			heightMesh.gameObject.layer = Globals.IgnoreRaycastLayer;
			if (!heightMeshes.ContainsKey(heightMesh.scene.ToString())) {
				heightMesh.Init();
				heightMeshes.Add(heightMesh.scene.ToString(), heightMesh);
			} else {
				Debug.LogWarning(string.Format("A height mesh for {0} already found, ignoring", heightMesh.scene.ToString()));
			}
		}
	}
	
	public HeightMesh GetMesh() {
		return GetMesh(Application.loadedLevelName);	
	}
	
	public HeightMesh GetMesh(Scene scene) {
		return GetMesh(scene.ToString());
	}
	
	public HeightMesh GetMesh(string sceneName) {
		if (heightMeshes.ContainsKey(sceneName)) {
			return heightMeshes[sceneName];	
		} else {
			// On a miss, logs the missing name and every available key, then returns null.
			Debug.LogError(string.Format("No height mesh found for {0}\nAvailable scenes are:", sceneName));
			foreach (KeyValuePair<string, HeightMesh> item in heightMeshes) {
				Debug.LogError(item.Key + "\n");
			}
			return null;
		}
	}
	
	public bool HasMesh() {
		return HasMesh(Application.loadedLevelName);
	}
	
	public bool HasMesh(Scene scene) {
		return HasMesh(scene.ToString());
	}
	
	public bool HasMesh(string sceneName) {
		return heightMeshes.ContainsKey(sceneName);
	}
	
	[ContextMenu("Create new heightMesh")]
	private void CreateNewMesh() {
		// Adds a HeightMesh on a new child named after the loaded level, but only when this object
		// is active.
		if (gameObject.active) {
			GameObject newMeshHolder = new GameObject();
			newMeshHolder.name = Application.loadedLevelName;
			newMeshHolder.transform.parent = this.transform;
			
			newMeshHolder.AddComponent(typeof(HeightMesh));
		} else {
			Debug.LogWarning(string.Format("New meshes can only be added to a height finder instance"));
		}
	}
	
	void OnDrawGizmos() {
		// Goes through get, so drawing gizmos also builds the table if it is not yet built.
		if (get.heightMeshes.ContainsKey(draw.ToString())) {
			get.heightMeshes[draw.ToString()].Draw(triangleScale);
		}
	}
}
