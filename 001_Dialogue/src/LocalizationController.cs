/*
 * Keeps per-language tables of localized text, texture and audio assets loaded from language
 * folders under Resources/Localization, and binds named input actions to keys with modifier flags.
 * The localization singleton is built lazily by its static accessor: the editor rescans the
 * folders, every language's assets are loaded into the tables, and a language is then picked from
 * the system culture, the saved preference and a licence flag. Lookups go to the current language
 * and fall back once to the default language. A language change saves the choice, reloads
 * conversation agents and rebuilds the string bank from the string files. The key binding set
 * keeps an array of bindings plus a name-keyed dictionary over the same objects, and it is saved
 * and restored through a flat hashtable.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;


public partial class LocalizationController : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, filled on first use of the static get accessor.
    /// </summary>
    private static LocalizationController instance;
    
    // Tables for the different localization assets.
    // textTables["English"]["resourname"]
    private Dictionary<string, Dictionary<string, TextAsset>> textTables;
    /// <summary>
    /// Same layout as textTables: language name, then asset name, to texture.
    /// </summary>
    private Dictionary<string, Dictionary<string, Texture2D>> textureTables;
    /// <summary>
    /// Same layout as textTables: language name, then asset name, to audio clip.
    /// </summary>
    private Dictionary<string, Dictionary<string, AudioClip>> audioTables;

    // Available languages. (Retrieved by looking in the Localization folder)
    [HideInInspector]
    public string[] languages;
    // All the localized assets of a certain type
    // Only those with the names listed will be sent to the tables for the languages.
    [HideInInspector]
    public string[] textPaths;
    [HideInInspector]
    public string[] texturePaths;
    [HideInInspector]
    public string[] audioPaths;

    // Text assets that should be loaded into the Local string bank on selection and at first load.
    // They must be unique and can only be an exact match between languages.
    public TextAsset[] stringFiles = new TextAsset[0];
    
    /// <summary>
    /// Language that every lookup falls back to when the requested language lacks an asset.
    /// </summary>
    string _defaultLanguage = "English";
    string _currentLanguage = "English";

    /// <summary>
    /// Target language for the "Switch Language" context menu item.
    /// </summary>
    public string SwitchToLanguage = "English";

    /// <summary>
    /// Compares every pair of language tables in both directions and warns for each asset name one
    /// side lacks. With three languages, the pairs checked are (0,1), (0,2) and (1,2). Keys and
    /// values are copied into parallel lists first so the pairs can be indexed.
    /// </summary>
    void ValidateTable<T>(Dictionary<string, Dictionary<string, T>> table)
        where T : UnityEngine.Object
    {
        List<string> tableNames = new List<string>();
        List<Dictionary<string, T>> tables = new List<Dictionary<string, T>>();
        foreach (KeyValuePair<string, Dictionary<string, T>> entry in table)
        {
            tableNames.Add(entry.Key);
            tables.Add(entry.Value);
        }
        for (int i = 0; i < table.Count; i++)
        {
            for (int j = i + 1; j < table.Count; j++)
            {
                var table1 = tables[i];
                var table2 = tables[j];
                foreach (var entry in table1)
                {
                    if (!table2.ContainsKey(entry.Key))
                    {
                        Debug.LogWarning(string.Format(
                            "{0} doesn't have the file {1} that {2} has", 
                            tableNames[j], entry.Key, tableNames[i]));
                    }
                }
                foreach (var entry in table2)
                {
                    if (!table1.ContainsKey(entry.Key))
                    {
                        Debug.LogWarning(string.Format(
                            "{0} doesn't have the file {1} that {2} has",
                            tableNames[i], entry.Key, tableNames[j]));
                    }
                }
            }
        }
    }

	/// <summary>
	/// Lazily loads the controller asset from Resources and prepares it. The loading steps must run
	/// before any language change, because ChangeLanguage reads the tables they fill.
	/// </summary>
	public static LocalizationController get
	{
		get
		{
			if( instance == null )
            {
                instance = Resources.Load("Standard/EditMode/LocalizationController", typeof(LocalizationController)) as LocalizationController;
                if(Application.isEditor)
                    instance.BuildPathLists();
                instance.LoadLocalizedResources();
                // A supported system language becomes the current language, which in turn becomes
                // the default for the saved preference read next.
                if (Array.IndexOf(instance.languages, systemLanguage) != -1)
                    instance._currentLanguage = systemLanguage;
                // The preference must be read before the next call, because ChangeLanguage
                // overwrites "CurrentLanguage" in PlayerPrefs.
                string storedLanguage = PlayerPrefs.GetString("CurrentLanguage", currentLanguage);
                // Switching to the default language first ensures the string bank is loaded even
                // if the stored value is unsupported, since that later call only logs a warning.
                instance.ChangeLanguage(defaultLanguage);
                instance.ChangeLanguage(storedLanguage);
                // When this licence flag is set, English is forced over the stored choice.
                if (LicenseInformation.get.GetFlag(6))
                    instance.ChangeLanguage("English");
			}
			return instance;
		}
	}

    public static string systemLanguage
    {
        get
        {
            // Takes the first word of the culture's English name, so "English (United States)"
            // yields "English", which can then match a folder name in languages.
            return CultureInfo.CurrentCulture.EnglishName.Split(' ')[0];
        }
    }
    
    public static string currentLanguage
    {
        get
        {
			// Reading this goes through the singleton accessor, so the first read triggers the
			// full load.
			return get._currentLanguage;
        }
        set
        {
			// Routed through ChangeLanguage, so an unsupported value is ignored with a warning.
			get.ChangeLanguage(value);
        }
    }

    public static string defaultLanguage
    {
        get
        {
			return get._defaultLanguage;
        }
    }

    /// <summary>
    /// Does nothing itself; calling it through the get accessor forces the singleton to load.
    /// </summary>
    public void Touch() { }

    [ContextMenu("Build Path Lists")]
    public void BuildPathLists()
    {
        // Get the directories.
        languages = Directory.GetDirectories(Application.dataPath + "/Resources/Localization/");
        for (int i = 0; i < languages.Length; i++)
            languages[i] = Utilities.GetDirectoryName(languages[i]);

		// Paths found in all language folders are gathered into one list per asset type;
		// LoadAssets later uses these lists for each language.
		List<string> foundPaths = new List<string>();
		foreach( string language in languages )
			FindPathsTo<TextAsset>(
                Application.dataPath + "/Resources/Localization/" + language, 
                ref foundPaths);
		
		textPaths = new string[foundPaths.Count];
		foundPaths.CopyTo( textPaths );

        foundPaths = new List<string>();
        foreach (string language in languages)
            FindPathsTo<Texture2D>(
                Application.dataPath + "/Resources/Localization/" + language,
                ref foundPaths);
		
		texturePaths = new string[foundPaths.Count];
		foundPaths.CopyTo( texturePaths );

        foundPaths = new List<string>();
        foreach (string language in languages)
            FindPathsTo<AudioClip>(
                Application.dataPath + "/Resources/Localization/" + language,
                ref foundPaths);

		audioPaths = new string[foundPaths.Count];
		foundPaths.CopyTo( audioPaths );
    }

    // Check that something with this name for the current language can be found in the tables.
    // Otherwise, return the provided asset.
    public TextAsset this[TextAsset text]
    {
        // Tries the current language, then the default language. If both miss, the given asset is
        // stored under the current language, so later lookups by that name find it without further
        // warnings.
        get
        {
            TextAsset localText = GetTextAssetByName(text.name);
            if (localText) return localText;
            else
            {
                textTables[currentLanguage][text.name] = text;
                return text;
            }
        }
    }

    public Texture2D this[Texture2D texture]
    {
        get
        {
            // Same lookup and caching as the TextAsset indexer, for textures.
            Texture2D localTexture = GetTexture2DByName(texture.name);
            if (localTexture) return localTexture;
            else
            {
                textureTables[currentLanguage][texture.name] = texture;
                return texture;
            }
        }
    }

    public AudioClip this[AudioClip clip]
    {
        get
        {
            // Same lookup and caching as the TextAsset indexer, for audio clips.
            AudioClip localClip = GetAudioClipByName(clip.name);
            if (localClip) return localClip;
            else
            {
                audioTables[currentLanguage][clip.name] = clip;
                return clip;
            }
        }
    }

    // Retrieves the asset with the specified name, for the current language.
    // Returns null if the entry was not found.
    public TextAsset GetTextAssetByName(string name)
    {
        return GetTextAssetByName(name, currentLanguage);
    }
    public TextAsset GetTextAssetByName(string name, string language)
    {
        return GetTextAssetByName(name, language, true);
    }
    /// <summary>
    /// Each failure level (no language key, null table, missing name) logs its own warning before
    /// the single fallback to defaultLanguage. Passing false on that retry stops the recursion.
    /// When language already is the default, the same table is searched twice and two warnings are
    /// logged.
    /// </summary>
    TextAsset GetTextAssetByName(string name, string language, bool fallback)
    {
        if (textTables.ContainsKey(language))
        {
            Dictionary<string, TextAsset> table = textTables[language];
            if (table != null)
            {
                if (table.ContainsKey(name))
                {
                    return table[name];
                }
                else
                {
                    Debug.LogWarning(string.Format(
                        "{0} not found in text table for the language ({1})", name, language));
                }
            }
            else
            {
                Debug.LogWarning(string.Format("There doesn't exist a text table for the language ({0})", language));
            }
        }
        else
        {
            Debug.LogWarning(string.Format("There are no entry for {0} in the test assets table", language));
        }
        // Didn't find anything, look in the default (fallback) language's assets.
        return !fallback ? null : 
            GetTextAssetByName(name, defaultLanguage, false);
    }

    // Retrieves the asset with the specified name, for the current language.
    // Returns null if the entry was not found
    public Texture2D GetTexture2DByName(string name)
    {
        return GetTexture2DByName(name, currentLanguage);
    }
    public Texture2D GetTexture2DByName(string name, string language)
    {
        return GetTexture2DByName(name, language, true);
    }
    /// <summary>
    /// Texture counterpart of the text lookup: same three failure levels and one non-recursive
    /// fallback to the default language.
    /// </summary>
    Texture2D GetTexture2DByName(string name, string language, bool fallback)
    {
        if (textureTables.ContainsKey(language))
        {
            var table = textureTables[language];
            if (table != null)
            {
                if (table.ContainsKey(name))
                {
                    return table[name];
                }
                else
                {
                    Debug.LogWarning(string.Format(
                        "{0} not found in texture table for the language ({1})", name, language));
                }
            }
            else
            {
                Debug.LogWarning(string.Format("There doesn't exist a texture table for the language ({0})", language));
            }
        }
        else
        {
            Debug.LogWarning(string.Format("There are no entry for {0} in the texture tables", language));
        }
        // Didn't find anything, look in the default (fallback) language's assets.
        return !fallback ? null :
            GetTexture2DByName(name, defaultLanguage, false);
    }
    
    // Retrieves the asset with the specified name, for the current language. 
    // Returns null if the entry was not found
    public AudioClip GetAudioClipByName(string name)
    {
        return GetAudioClipByName(name, currentLanguage);
    }
    public AudioClip GetAudioClipByName(string name, string language)
    {
        return GetAudioClipByName(name, language, true);
    }
    /// <summary>
    /// Audio counterpart of the text lookup, with the same warnings and fallback.
    /// </summary>
    AudioClip GetAudioClipByName(string name, string language, bool fallback)
    {
        if (audioTables.ContainsKey(language))
        {
            var table = audioTables[language];
            if (table != null)
            {
                if (table.ContainsKey(name))
                {
                    return table[name];
                }
                else
                {
                    Debug.LogWarning(string.Format(
                        "{0} not found in audio table for the language ({1})", name, language));
                }
            }
            else
            {
                Debug.LogWarning(string.Format("There doesn't exist a audio table for the language ({0})", language));
            }
        }
        else
        {
            Debug.LogWarning(string.Format("There are no entry for {0} in the audio tables", language));
        }
        // Didn't find anything, look in the default (fallback) language's assets.
        return !fallback ? null :
            GetAudioClipByName(name, defaultLanguage, false);
    }

    /// <summary>
    /// Replaces all three tables. languages and the path arrays must already be set, either by
    /// BuildPathLists or from the serialized asset. A language listed twice would make Add throw.
    /// </summary>
    public void LoadLocalizedResources()
    {
        // Create the resource tables.
        textTables = new Dictionary<string, Dictionary<string, TextAsset>>();
        textureTables = new Dictionary<string, Dictionary<string, Texture2D>>();
        audioTables = new Dictionary<string, Dictionary<string, AudioClip>>();

        foreach (string language in languages)
        {
            textTables.Add(language, LoadAssets<TextAsset>(language, textPaths));
            textureTables.Add(language, LoadAssets<Texture2D>(language, texturePaths));
            audioTables.Add(language, LoadAssets<AudioClip>(language, audioPaths));
        }
    }

    /// <summary>
    /// Change the current language, reload conversations and the string files.
    /// This function watches if the language is valid.
    /// </summary>
    public void ChangeLanguage(string language)
    {
        // A language counts as supported only when all three tables have an entry for it, which
        // holds for every name in languages after LoadLocalizedResources.
        if (textTables.ContainsKey(language) &&
            textureTables.ContainsKey(language) &&
            audioTables.ContainsKey(language))
        {
            // Save the Language in prefs.
            PlayerPrefs.SetString("CurrentLanguage", language);
            _currentLanguage = language;

            // Conversation agents are only reloaded when a GameController exists, so a language
            // change before the game starts just updates the tables and strings.
            if (GameController.exist)
            {
                foreach (Agent agent in GameController.get.agents)
                {
                    if (agent is ConversationAgent)
                    {
                        (agent as ConversationAgent).ReloadConversation();
                    }
                }
            }

            // Load string files.
            Local.ClearStrings();
            foreach (TextAsset textAsset in stringFiles)
            {
                if (textAsset != null)
                {
                    if (textTables[currentLanguage].ContainsKey(textAsset.name))
                    {
                        Local.LoadStringsAdditive(textTables[currentLanguage][textAsset.name], currentLanguage);
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("{1} doesn't exist for current language ({0})",
                            currentLanguage, textAsset.name));
                        // Falls back through the indexer: the default language's asset if present,
                        // otherwise the referenced asset itself, which is then cached under the
                        // current language.
                        Local.LoadStringsAdditive(this[textAsset], currentLanguage);
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning(string.Format("Could not change to {0} as it isn't supported", language));
        }
    }

    /// <summary>
    /// Logs a heading and then runs the pairwise missing-asset check for each asset type.
    /// </summary>
    public void Validate()
    {
        Debug.Log("Validating text tables");
        ValidateTable(textTables);
        Debug.Log("Validating texture tables");
        ValidateTable(textureTables);
        Debug.Log("Validating audio tables");
        ValidateTable(audioTables);
    }

    [ContextMenu("Print All Tables")]
    void PrintAllTables()
    {
        // Builds one log message listing each language followed by its asset names, for each of
        // the three asset types.
        string message = "";
        message += "TEXT ASSETES\n";
        foreach( var tableEntry in textTables )
        {
            message += tableEntry.Key + ":" + "\n";
            foreach( var namedEntry in tableEntry.Value )
            {
                message += namedEntry.Key + "\n";
            }
        }
        message += "TEXTURE ASSETES\n";
        foreach( var tableEntry in textureTables )
        {
            message += tableEntry.Key + ":" + "\n";
            foreach( var namedEntry in tableEntry.Value )
            {
                message += namedEntry.Key + "\n";
            }
        }
        message += "AUDIO ASSETES\n";
        foreach( var tableEntry in audioTables )
        {
            message += tableEntry.Key + ":" + "\n";
            foreach( var namedEntry in tableEntry.Value )
            {
                message += namedEntry.Key + "\n";
            }
        }
        Debug.Log( message );
    }

    [ContextMenu("Switch Language")]
    void SwitchLanguage()
    {
        // Acts on the Resources-loaded singleton via get, not necessarily on the component whose
        // context menu was used.
        get.ChangeLanguage(SwitchToLanguage);
    }
}

/// <summary>
/// Named key bindings with shift, ctrl and alt flags, stored through the IStorable hashtable
/// format.
/// </summary>
[System.Serializable]
public class KeyBindingSet : IStorable
{
    // One binding to a button and modifier keys.
    [System.Serializable]
    public class KeyBinding
    {
        public bool shift = false;
        public bool ctrl = false;
        public bool alt = false;

        public string name = "";
        public string binding = "";

        public KeyBinding()
        {
        }

        /// <summary>
        /// Creates an independent copy, so the set's bindings can change without affecting the
        /// caller's objects.
        /// </summary>
        public KeyBinding Copy()
        {
            KeyBinding other = new KeyBinding();
            other.name = name;
            other.binding = binding;
            other.shift = shift;
            other.ctrl = ctrl;
            other.alt = alt;
            return other;
        }

        public override bool Equals(object other)
        {
            // Equality needs the exact KeyBinding type and matching name, key and all three
            // modifier flags.
            if (other.GetType() == typeof(KeyBinding))
            {
                KeyBinding kb = (KeyBinding)other;

                if (name == kb.name &&
                    binding == kb.binding &&
                    shift == kb.shift &&
                    ctrl == kb.ctrl &&
                    alt == kb.alt)
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Shift binds tighter than ^, so only the binding hash is shifted, by 1, 2 and 4 bits
            // for the set modifiers (7 bits when all three are set). The result is then XORed with
            // the name hash.
            return name.GetHashCode() ^
                binding.GetHashCode() << (shift ? 1 : 0) << (ctrl ? 2 : 0) << (alt ? 4 : 0);
        }
    }

    /// <summary>
    /// Ordered list of bindings; keyBindingTable points at these same objects, so edits through
    /// either are seen by both.
    /// </summary>
    KeyBinding[] keyBindingList = new KeyBinding[0];

    // Quick access to keybindings. The names are the keys
    Dictionary<string, KeyBinding> keyBindingTable = new Dictionary<string, KeyBinding>();

    /// <summary>
    /// Copies each binding, so later changes to the passed array or its elements do not reach this
    /// set.
    /// </summary>
    public KeyBindingSet(KeyBinding[] keyBindings)
    {
        keyBindingList = new KeyBinding[keyBindings.Length];
        for (int i = 0; i < keyBindings.Length; i++)
        {
            keyBindingList[i] = keyBindings[i].Copy();
        }
        GenerateBindingsDictionary();
    }

    public KeyBinding this[string name]
    {
        get
        {
            // An unknown name returns a fresh empty binding, which is not stored in the set.
            if (keyBindingTable.ContainsKey(name))
            {
                return keyBindingTable[name];
            }
            else
            {
                return new KeyBinding();
            }
        }
    }
    public KeyBinding[] listOfBindings
    {
        get
        {
            // Array.Clone copies only the array, so the returned elements are the set's own
            // binding objects.
            return keyBindingList.Clone() as KeyBinding[];
        }
    }

    /// <summary>
    /// Rebuilds the name index from the list. Bindings with an empty name, and later bindings
    /// reusing an earlier name, are left out with a warning, so lookups and FindBinding only see
    /// the first binding for each name.
    /// </summary>
    void GenerateBindingsDictionary()
    {
        keyBindingTable = new Dictionary<string, KeyBinding>();
        foreach (KeyBinding binding in keyBindingList)
        {
            if (binding.name != "" && !keyBindingTable.ContainsKey(binding.name))
            {
                keyBindingTable.Add(binding.name, binding);
            }
            else
            {
                Debug.LogWarning(string.Format("The key {0} already has a binding", binding.name));
            }
        }
    }

    // Change the keybinding for name.
    public void ChangeKeyBinding(string name, string binding, bool shift, bool ctrl, bool alt)
    {
        // Rebinding to a key combination another action already uses swaps the two. If Jump is
        // space and Fire is ctrl+f, setting Jump to ctrl+f gives Fire space.
        if (keyBindingTable.ContainsKey(name))
        {
            KeyBinding keyBinding = keyBindingTable[name];

            // We check if we need to swap with what the keyBinding was previously.

            KeyBinding bindingToSwap = FindBinding(binding, shift, ctrl, alt);
            // The old values are copied to the other binding before keyBinding is overwritten;
            // reversing these steps would hand the new combination to both.
            if (bindingToSwap != null && bindingToSwap != keyBinding)
            {
                bindingToSwap.binding = keyBinding.binding;
                bindingToSwap.shift = keyBinding.shift;
                bindingToSwap.ctrl = keyBinding.ctrl;
                bindingToSwap.alt = keyBinding.alt;
            }

            keyBinding.binding = binding;
            keyBinding.shift = shift;
            keyBinding.ctrl = ctrl;
            keyBinding.alt = alt;
        }
        else
        {
            Debug.LogWarning(string.Format("{0} not found in KeyBindings", name));
        }
    }

    // Find the binding that uses this key and these modifiers.
    KeyBinding FindBinding(string binding, bool shift, bool ctrl, bool alt)
    {
        // Returns the first indexed binding whose key and all three modifier flags match, or null
        // when none does.
        foreach (KeyValuePair<string, KeyBinding> entry in keyBindingTable)
        {
            if (entry.Value.binding == binding &&
                entry.Value.shift == shift &&
                entry.Value.ctrl == ctrl &&
                entry.Value.alt == alt)
            {
                return entry.Value;
            }
        }
        return null;
    }

    public bool GetKeyDown(string name)
    {
        KeyBinding binding;
        if (keyBindingTable.TryGetValue(name, out binding))
        {
            // Modifiers must match exactly in both directions: a binding without shift does not
            // fire while either shift key is held, and one with shift needs a shift key down.
            if (Input.GetKeyDown(binding.binding) &&
                binding.shift == (Input.GetKey("left shift") || Input.GetKey("right shift")) &&
                binding.ctrl == (Input.GetKey("left ctrl") || Input.GetKey("right ctrl")) &&
                binding.alt == (Input.GetKey("left alt") || Input.GetKey("right alt")))
            {
                return true;
            }
        }
        else
        {
            Debug.LogWarning(string.Format("No key binding found for {0}", name));
        }

        return false;
    }

    public bool GetKeyUp(string name)
    {
        KeyBinding binding;
        if (keyBindingTable.TryGetValue(name, out binding))
        {
            // Same exact modifier match as GetKeyDown, checked on the frame the key is released.
            if (Input.GetKeyUp(binding.binding) &&
                binding.shift == (Input.GetKey("left shift") || Input.GetKey("right shift")) &&
                binding.ctrl == (Input.GetKey("left ctrl") || Input.GetKey("right ctrl")) &&
                binding.alt == (Input.GetKey("left alt") || Input.GetKey("right alt")))
            {
                return true;
            }
        }
        else
        {
            Debug.LogWarning(string.Format("No key binding found for {0}", name));
        }

        return false;
    }

    public bool GetKey(string name)
    {
        KeyBinding binding;
        if (keyBindingTable.TryGetValue(name, out binding))
        {
            // Same exact modifier match, true on every frame the key is held.
            if (Input.GetKey(binding.binding) &&
                binding.shift == (Input.GetKey("left shift") || Input.GetKey("right shift")) &&
                binding.ctrl == (Input.GetKey("left ctrl") || Input.GetKey("right ctrl")) &&
                binding.alt == (Input.GetKey("left alt") || Input.GetKey("right alt")))
            {
                return true;
            }
        }
        else
        {
            Debug.LogWarning(string.Format("No key binding found for {0}", name));
        }

        return false;
    }

    // Compares two KeyBindingSet to see if they are equal.
    public override bool Equals(object other)
    {
        // Compares the lists position by position, so the same bindings in a different order are
        // not equal.
        if (other.GetType() == typeof(KeyBindingSet))
        {
            KeyBindingSet src = (KeyBindingSet)other;
            if (keyBindingList.Length == src.keyBindingList.Length)
            {
                for (int i = 0; i < keyBindingList.Length; i++)
                {
                    if (!keyBindingList[i].Equals(src.keyBindingList[i]))
                        return false;
                }
                return true;
            }
        }
        return false;
    }

    public override int GetHashCode()
    {
        int hashCode = 0;
        for (int i = 0; i < keyBindingList.Length; i++)
        {
            // Each binding's hash is shifted by its index modulo 16 before XOR, so order affects
            // the result. Indices 0 and 16 use the same shift.
            hashCode ^= keyBindingList[i].GetHashCode() << (i % 16);
        }
        return hashCode;
    }

    // IStorable interface
    public string storageID
    {
        get
        {
            // The runtime type name serves as the storage key.
            return this.GetType().ToString();
        }
    }
    public Hashtable storageData
    {
        get
        {
            // Flattens the list into keys such as "keyBindingList[0].name", plus the count under
            // "keyBindingList.Length".
            Hashtable data = new Hashtable();
            data["keyBindingList.Length"] = keyBindingList.Length;
            for (int i = 0; i < keyBindingList.Length; i++)
            {
                string iString = "keyBindingList[" + i + "]";
                data[iString + ".name"] = keyBindingList[i].name;
                data[iString + ".binding"] = keyBindingList[i].binding;
                data[iString + ".shift"] = keyBindingList[i].shift;
                data[iString + ".ctrl"] = keyBindingList[i].ctrl;
                data[iString + ".alt"] = keyBindingList[i].alt;
            }
            return data;
        }
        set
        {
            // Reads the same flat keys as the getter, rebuilding the list in order, and then
            // regenerates the name index so lookups match the restored list.
            int count = (int)value["keyBindingList.Length"];
            keyBindingList = new KeyBinding[count];
            for (int i = 0; i < count; i++)
            {
                KeyBinding keyBinding = new KeyBinding();

                string iString = "keyBindingList[" + i + "]";
                keyBinding.name = (string)value[iString + ".name"];
                keyBinding.binding = (string)value[iString + ".binding"];
                keyBinding.shift = (bool)value[iString + ".shift"];
                keyBinding.ctrl = (bool)value[iString + ".ctrl"];
                keyBinding.alt = (bool)value[iString + ".alt"];

                keyBindingList[i] = keyBinding;
            }
            GenerateBindingsDictionary();
        }
    }
    public Hashtable storageDataDefaults
    {
        get
        {
            // Defaults describe an empty set with a count of zero.
            Hashtable data = new Hashtable();
            data["keyBindingList.Length"] = 0;
            data["keyBindingTable.Keys.Count"] = 0;
            return data;
        }
    }
}

public class KeyBindingSet_Storage
{
}
