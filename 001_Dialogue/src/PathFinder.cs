/*
 * Looks up NavMesh components by their scene, converted to a string. The static get accessor finds
 * the PathFinder in the scene on first use, fills the dictionary from its child NavMeshes and
 * keeps the object across level loads. The parameterless GetMesh and HasMesh overloads use the
 * currently loaded level name. Editor context menus rebuild the table or add a child mesh object,
 * and gizmos draw the mesh whose scene is selected in draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFinder : MonoBehaviour {
	private static PathFinder instance;
	private Dictionary<string, NavMesh> navMeshes;

	public Scene draw;
	public float triangleScale = 1.0f;

	/// <summary>
	/// Init runs only when an instance is first found, so navMeshes stays null until get has been
	/// called. When no PathFinder exists, this logs an error and returns null.
	/// </summary>
	public static PathFinder get {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(PathFinder)) as PathFinder;
				if (instance != null) {
					instance.Init();
					DontDestroyOnLoad(instance);
				} else {
					Debug.LogError(string.Format("No path finder found in scene {0}", Application.loadedLevelName));
				}
			}
			return instance;
		}
	}
	
	void Awake() {
		// A second PathFinder is destroyed only if get has already resolved an instance; before
		// that, FindObjectOfType may pick either one.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			enabled = false;
		}
	}

	[ContextMenu("Recalculate all navMeshes")]
	private void Init() {
		navMeshes = new Dictionary<string, NavMesh>();
		
		NavMesh n;
		foreach (NavMesh navMesh in GetComponentsInChildren(typeof(NavMesh), true)) {
			n = navMesh;
			n.gameObject.layer = Globals.IgnoreRaycastLayer;
			// Every NavMesh is moved to the ignore-raycast layer, but only the first one for each
			// scene key is initialised and registered.
			if (!navMeshes.ContainsKey(n.scene.ToString())) {
				n.Init();
				navMeshes.Add(n.scene.ToString(), n);
			} else {
				Debug.LogWarning(string.Format("A navMesh for {0} already found, ignoring", n.scene.ToString()));
			}
		}
	}

	public NavMesh GetMesh() {
		return GetMesh(Application.loadedLevelName);
	}

	public NavMesh GetMesh(Scene scene) {
		return GetMesh(scene.ToString());
	}

	public NavMesh GetMesh(string sceneName) {
		if (navMeshes.ContainsKey(sceneName)) {
			return navMeshes[sceneName];
		} else {
			// On a miss, every registered key is logged and null is returned, so callers should
			// check HasMesh first.
			Debug.LogError(string.Format("No walk mesh found for {0}\nAvailable scenes are:", sceneName));
			foreach (KeyValuePair<string, NavMesh> _mesh in navMeshes) {
				Debug.LogError(_mesh.Key + "\n");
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
		return navMeshes.ContainsKey(sceneName);
	}

	[System.Obsolete("PathFinder.HasMeshFor is obsolete, use PathFinder.HasMesh instead")]
	public bool HasMeshFor(Scene scene) {
		return navMeshes.ContainsKey(scene.ToString());
	}

	[ContextMenu("Create new navMesh")]
	private void CreateNewMesh() {
		// The new child is not added to navMeshes until Init runs again.
		if (gameObject.active) {
			GameObject _mesh = new GameObject();
			_mesh.name = Application.loadedLevelName;
			_mesh.transform.parent = transform;
			_mesh.AddComponent(typeof(NavMesh));
		} else {
			Debug.LogWarning(string.Format("New meshes can only be added to a path finder instance"));
		}
	}

	private void OnDrawGizmos() {
		// Going through get initialises the table when gizmos draw in the editor; nothing is drawn
		// if draw has no registered mesh.
		if (get.navMeshes.ContainsKey(draw.ToString())) {
			get.navMeshes[draw.ToString()].Draw(triangleScale);
		}
	}
}
