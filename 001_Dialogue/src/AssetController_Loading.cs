using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class AssetController {
	
	/// <summary>
	/// Adds the resource paths (relative to the Resources folder, without extension) of all assets of type T
	/// in the directory and its subdirectories to paths
	/// </summary>
	private void FindPathsTo<T>(string directory, ref List<string> paths) where T : Object {
		string resourcesDirectory = Application.dataPath + "/Resources/";
		
		foreach (string file in Directory.GetFiles(directory)) {
			if (file.EndsWith(".meta")) {
				continue;
			}
			
			string path = Path.ChangeExtension(file.Replace("\\", "/").Substring(resourcesDirectory.Length), null);
			if (!paths.Contains(path) && Resources.Load(path, typeof(T)) != null) {
				paths.Add(path);
			}
		}
		
		foreach (string subdirectory in Directory.GetDirectories(directory)) {
			FindPathsTo<T>(subdirectory, ref paths);
		}
	}
	
	/// <summary>
	/// Loads the assets at the resource paths into a table by asset name
	/// </summary>
	private Dictionary<string, T> LoadAssets<T>(string[] paths) where T : Object {
		Dictionary<string, T> table = new Dictionary<string, T>();
		
		foreach (string path in paths) {
			T asset = Resources.Load(path, typeof(T)) as T;
			if (asset) {
				table[asset.name] = asset;
			}
		}
		
		return table;
	}
}
