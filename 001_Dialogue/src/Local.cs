using UnityEngine;
using System.Collections.Generic;

//Easy access of localized strings. Use Local.STR["key"] to get the desired string
//To add strings, modify Strings.txt and Localization/Localization.txt and re-export

public class Local
{
    private static Dictionary<string, string> localizedStrings;

    private static Local instance;

    public static Local STR
    {
        get {
			if( instance == null ) {
                instance = new Local();
			}

            LocalizationController.@get.Touch();
			
            return instance;
		}
    }
    
    public static void ClearStrings()
    {
        localizedStrings = new Dictionary<string, string>();
    }
    
    public static void LoadStrings(TextAsset stringTable, string language)
    {
        DoLoadStrings(stringTable, language, true);
    }

    public static void LoadStringsAdditive(TextAsset stringTable, string language)
    {
        DoLoadStrings(stringTable, language, false);
    }

    private static void DoLoadStrings(TextAsset stringTable, string language, bool clearOldTable)
    {
        // Additive loading still creates the table when nothing has been loaded yet.
        if (clearOldTable || localizedStrings == null)
        {
            localizedStrings = new Dictionary<string, string>();
        }
        
        // Splitting on both characters turns each CRLF into an extra empty entry, which the blank
        // check below skips; i counts those entries too.
        string[] lines = stringTable.text.Split(new char[] {'\n', '\r'});
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            
            //Comments
            int comment = line.IndexOf("//");
            if (comment != -1)
            {
                line = line.Remove(comment, line.Length - comment);
            }
            Utilities.Prune(ref line);
            
            if (line != "")
            {
                // Only the first colon splits, so a value may contain colons: "title: Ch. 1:
                // Start" gives key "title" and value "Ch. 1: Start".
                string[] items = line.Split(new char[] {':'}, 2);
                if (items.Length > 1)
                {
                    Utilities.Prune(ref items[0]);
                    Utilities.Prune(ref items[1]);
                    
                    if (!localizedStrings.ContainsKey(items[0]))
                    {
                        localizedStrings.Add( items[0], items[1].Replace("\\n", "\n").Replace("\\t", "\t") );
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("{0} - Duplicate key {1} on line {2} in {3}. A key must be unique", language, items[0], i, stringTable.name));
                    }
                }
                else
                {
                    Debug.LogWarning(string.Format("{0} - No ':' found in {1} on line {2} in {3}", language, stringTable.name, i, stringTable.name));
                }
            }
        }
    }
    
    public string this[string index]
    {
        get {
            if (localizedStrings == null)
            {
                Debug.LogError(string.Format("LocalizedString not loaded. The LocalizationController should have set the language by now."));
            }
            
            if (!localizedStrings.ContainsKey(index))
            {
                Debug.LogWarning(string.Format("\"{0}\" not found in STR table, perhaps it isn't added to the Strings.txt file", index));
                // The placeholder is cached, so each missing key is warned about once until the
                // table is cleared or reloaded.
                localizedStrings.Add(index, string.Format("_MISSING ({0})_", index));
            }
            
            return localizedStrings[index];
        }
    }

    public bool ContainsKey(string key)
    {
        // Checks without adding a placeholder, unlike the indexer.
        return localizedStrings.ContainsKey(key);
    }
}
