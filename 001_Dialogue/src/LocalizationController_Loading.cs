using UnityEngine;
using System.IO;
using System.Collections.Generic;

public partial class LocalizationController
{
    // Adds the paths (relative to the language folder, without extension) of all assets of type T
    // in the language directory and its subdirectories, each path only once.
    void FindPathsTo<T>(string directory, ref List<string> paths)
        where T : UnityEngine.Object
    {
        string localizationDirectory = Application.dataPath + "/Resources/Localization/";

        foreach (string file in Directory.GetFiles(directory))
        {
            if (file.EndsWith(".meta"))
            {
                continue;
            }

            // <language>/<path>
            string languagePath = Path.ChangeExtension(file.Replace("\\", "/").Substring(localizationDirectory.Length), null);
            string path = languagePath.Substring(languagePath.IndexOf("/") + 1);
            if (!paths.Contains(path) && Resources.Load("Localization/" + languagePath, typeof(T)) != null)
            {
                paths.Add(path);
            }
        }

        foreach (string subdirectory in Directory.GetDirectories(directory))
        {
            FindPathsTo<T>(subdirectory, ref paths);
        }
    }

    // Loads the assets of the language found at the paths into a table by asset name.
    // Paths the language doesn't have are left out.
    Dictionary<string, T> LoadAssets<T>(string language, string[] paths)
        where T : UnityEngine.Object
    {
        Dictionary<string, T> table = new Dictionary<string, T>();

        foreach (string path in paths)
        {
            T asset = Resources.Load("Localization/" + language + "/" + path, typeof(T)) as T;
            if (asset)
            {
                table[asset.name] = asset;
            }
        }

        return table;
    }
}
