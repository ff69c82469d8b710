/*
 * Maps asset names to loaded text, texture, audio and movie assets, so callers can swap an asset
 * for the same-named one found under the Shared Assets resources folder. The singleton is a saved
 * instance fetched with Resources.Load on first access. In the editor its four path arrays are
 * first rebuilt from disk; in every case LoadResources then turns each array into a table looked
 * up by asset name. Builds rely on the path arrays as serialized, since only the editor rebuilds
 * them. The indexers and the Get and Has methods all read the tables that LoadResources fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class AssetController : MonoBehaviour {
	
	private static AssetController instance;
	
	/// <summary>
	/// These fields are public and therefore serialized, though hidden from the inspector, so the
	/// lists scanned in the editor are stored with the asset and reused where BuildPathLists never
	/// runs.
	/// </summary>
	[HideInInspector] public string[] textPaths;
	[HideInInspector] public string[] texturePaths;
	[HideInInspector] public string[] audioPaths;
	[HideInInspector] public string[] videoPaths;
	
	/// <summary>
	/// The tables stay null until LoadResources runs, which the get accessor always calls before
	/// returning a new instance.
	/// </summary>
	private Dictionary<string, TextAsset> textTable;
	private Dictionary<string, Texture2D> textureTable;
	private Dictionary<string, AudioClip> audioTable;
	private Dictionary<string, MovieTexture> videoTable;
	
	public static AssetController get {
		get {
			if (instance == null) {
				// The calls below dereference the result, so an AssetController must be stored at
				// this resources path.
				instance = Resources.Load("Standard/EditMode/AssetController", typeof(AssetController)) as AssetController;
				
				if (Application.isEditor) {
					instance.BuildPathLists();	
				}
				
				// This runs in builds too, filling the tables from the serialized path arrays.
				instance.LoadResources();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Called the first time the existence of this instance is needed.
	/// It makes sure that a path list is created (in editors)
	/// </summary>
	public void Touch() {}
	
	[ContextMenu("Rebuild Path Lists")]
	public void BuildPathLists() {
		
		List<string> textAssetPaths = new List<string>();
		// The same folder is scanned once per asset type, and each list is copied into a fresh
		// array so the field matches the latest scan.
		FindPathsTo<TextAsset>(Application.dataPath + "/Resources/Shared Assets/", ref textAssetPaths);
		
		textPaths = new string[textAssetPaths.Count];
		textAssetPaths.CopyTo(textPaths);
		
		// The local list shares the field's name, so the field is reached through this.
		List<string> texturePaths = new List<string>();
		FindPathsTo<Texture2D>(Application.dataPath + "/Resources/Shared Assets/", ref texturePaths);
		
		this.texturePaths = new string[texturePaths.Count];
		texturePaths.CopyTo(this.texturePaths);
		
		List<string> audioPaths = new List<string>();
		FindPathsTo<AudioClip>(Application.dataPath + "/Resources/Shared Assets/", ref audioPaths);
		
		this.audioPaths = new string[audioPaths.Count];
		audioPaths.CopyTo(this.audioPaths);
		
		List<string> videoPaths = new List<string>();
		FindPathsTo<MovieTexture>(Application.dataPath + "/Resources/Shared Assets/", ref videoPaths);
		
		this.videoPaths = new string[videoPaths.Count];
		videoPaths.CopyTo(this.videoPaths);
		
		// assets might be dependi0ng on this in (in editor) the assets
		// could be singletons so just kill the dictionaries
		LoadResources();
	}
	
	/// <summary>
	/// Returns the table's asset with the given asset's name, or the given asset itself when none
	/// is loaded; a miss also logs a warning through the lookup. The test uses Unity's
	/// object-to-bool conversion, which is false for null. A null argument fails when its name is
	/// read. The other three indexers follow the same pattern.
	/// </summary>
	public TextAsset this[TextAsset text] {
		get {
			TextAsset resource = GetTextAssetByName(text.name);
			if (resource) {
				return resource;
			} else {
				return text;
			}
		}
	}
	
	public Texture2D this[Texture2D texture] {
		get {
			Texture2D resource = GetTexture2DByName(texture.name);
			if (resource) {
				return resource;
			} else {
				return texture;
			}
		}
	}
	
	public AudioClip this[AudioClip clip] {
		get {
			AudioClip resource = GetAudioClipByName(clip.name);
			if (resource) {
				return resource;
			} else {
				return clip;
			}
		}
	}
	
	public MovieTexture this[MovieTexture texture] {
		get {
			MovieTexture resource = GetMovieTextureByName(texture.name);
			if (resource) {
				return resource;
			} else {
				return texture;
			}
		}
	}
	
	/// <summary>
	/// Logs a warning and returns null for a name not in the table; HasTextAsset tests for the name
	/// without the warning. The other three lookups behave alike.
	/// </summary>
	public TextAsset GetTextAssetByName(string name) {
		if (textTable.ContainsKey(name)) {
			return textTable[name];	
		} else {
			Debug.LogWarning(string.Format("{0} not found in text table", name));
			return null;
		}
	}
	
	public bool HasTextAsset(string name) {
		return textTable.ContainsKey(name);
	}
	
	public Texture2D GetTexture2DByName(string name) {
		if (textureTable.ContainsKey(name)) {
			return textureTable[name];	
		} else {
			Debug.LogWarning(string.Format("{0} not found in texture table", name));
			return null;
		}
	}
	
	public bool HasTexture2D(string name) {
		return textureTable.ContainsKey(name);
	}
	
	public AudioClip GetAudioClipByName(string name) {
		if (audioTable.ContainsKey(name)) {
			return audioTable[name];	
		} else {
			Debug.LogWarning(string.Format("{0} not found in audio table", name));
			return null;
		}
	}
	
	public bool HasAudioClip(string name) {
		return audioTable.ContainsKey(name);
	}
	
	public MovieTexture GetMovieTextureByName(string name) {
		if (videoTable.ContainsKey(name)) {
			return videoTable[name];	
		} else {
			Debug.LogWarning(string.Format("{0} not found in video table", name));
			return null;
		}
	}
	
	public bool HasMovieTexture(string name) {
		return videoTable.ContainsKey(name);
	}
	
	/// <summary>
	/// Must run after the path arrays are set, since every lookup reads these tables; it replaces
	/// all four with new ones.
	/// </summary>
	public void LoadResources() {
		textTable = LoadAssets<TextAsset>(textPaths);
		textureTable = LoadAssets<Texture2D>(texturePaths);
		audioTable = LoadAssets<AudioClip>(audioPaths);
		videoTable = LoadAssets<MovieTexture>(videoPaths);
	}
	
	[ContextMenu("Print All Tables")]
	private void PrintAllTables() {
		string message = "";
		
		message += "TEXT ASSETES\n";
		foreach (KeyValuePair<string, TextAsset> item in textTable) {
			message += item.Key + "\n";
		}
		message += "TEXTURE ASSETES\n";
		foreach (KeyValuePair<string, Texture2D> item in textureTable) {
			message += item.Key + "\n";
		}
		message += "AUDIO ASSETES\n";
		foreach (KeyValuePair<string, AudioClip> item in audioTable) {
			message += item.Key + "\n";
		}
		message += "VIDEO ASSETES\n";
		foreach (KeyValuePair<string, MovieTexture> item in videoTable) {
			message += item.Key + "\n";
		}
		
		Debug.Log(message);
	}
}
