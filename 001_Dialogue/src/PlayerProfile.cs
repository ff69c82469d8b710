/*
 * Holds one player's profile: name, password, email and type, a list of savegame infos, one
 * GlatorianAvatarInfo per glatorian with a selected index, two-player win and loss counts, and
 * per-fight record values. The most- records start at MinValue and the lowest- records at
 * MaxValue, so any real value lies above or below them. The IStorable members flatten all of this
 * into a Hashtable. Each avatar is stored as its own entry in a per-index subdirectory of
 * Storage.directory, and the Options and AudioController settings are saved or loaded along with
 * the profile. Savegame lookups search the list by name and use the first match.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Payer profile contains player-specific properties such as player name, password and email.
/// The profile contains savegame info, avatars and fight statistics.  Class supports storage storable-interface.
/// </summary>
public class PlayerProfile : IStorable
{
    public enum Type { STANDARD, GUEST }
    private Type _type;				//Type of profile

    public PlayerProfile() : this("") {}
    public PlayerProfile(string name) : this(name, "") {}
    public PlayerProfile(string name, string password) : this(name, password, "") {}
    public PlayerProfile(string name, string password, string email)
                        : this(name, password, email, Type.STANDARD) {}
    /// <summary>
    /// Every shorter constructor ends here, with empty strings and STANDARD as defaults. Init then
    /// needs InfoController.get to be available.
    /// </summary>
    public PlayerProfile(string name, string password, string email, Type type)
    {
        _name = name;
        _password = password;
        _email = email;
        _type = type;
        
        Init();
    }
    
    
    ///////////////////
    #region // Member variables
    ///////////////////
    private string _name = "",			//Profile name
                   _password = "",		//Profile password
                   _email = "";			//Profile email
    private SavegameInfoList savegameList = new SavegameInfoList(false);	//List of savegame files
    
    public GlatorianAvatarInfo[] avatars = new GlatorianAvatarInfo[0];		//Avatars the player has used
    /// <summary>
    /// The starting value of 15 is corrected by the avatar property when there are fewer avatars.
    /// </summary>
    private int avatarIndex = 15;				//Which one is selected

    public int twoPlayerGamesWon;		//Number of two player games won
    public int twoPlayerGamesLost;		//Number of two player games lost

    #region Fight stats
    public float    mostFightWonHealth          = float.MinValue,
                    lowestFightWonHealth        = float.MaxValue;
    public float    mostFightWonDamageTaken     = float.MinValue,
                    lowestFightWonDamageTaken   = float.MaxValue;
    public int      lowestSpikeWonOpponentScore = int.MaxValue;
    public int      lowestFightWonHits          = int.MaxValue;
    public int      mostFightLightHits          = int.MinValue;
    public int      mostFightHeavyHits          = int.MinValue;
    public int      mostFightThornaxHits        = int.MinValue;
    /// <summary>
    /// Init replaces this with one row per GlatorianLeague.ID value and one column per GlatorianID
    /// value.
    /// </summary>
    public int[,]   fightOpponentDefeatedCount  = new int[0, 0];
    public int      mostFightDodges             = int.MinValue;
    public int      mostFightParries            = int.MinValue;
    public int      mostFightThornaxShots       = int.MinValue;
    public int      mostFightTaunts             = int.MinValue;
    public int      mostFightBackrolls          = int.MinValue;

    public float    mostFightOneHitDamagePercent    = float.MinValue;
    public float    mostFightHeal                   = float.MinValue;
    public float    mostFightHitsSucceededPercent   = float.MinValue;

    public InfoController.Difficulty fightDifficulty = InfoController.Difficulty.NORMAL;
    #endregion Fight stats
    #endregion Member variables
    
    
    ///////////////////
    #region // Properties
    ///////////////////
    public string name
    {
        get{return _name;}
    }
    
    public string password
    {
        get{return _password;}
    }
    
    public string email
    {
        get{return _email;}
    }
    
    public Type type
    {
        get{return _type;}
    }
    
    public bool canSave
    {
        // A profile whose name is empty or equals the localized default profile name cannot save.
        get{return name != "" && name != Local.STR["DefaultProfileName"];}
    }
    
    public string profileDirectory
    {
        get
        {
            return "Profiles/" + name + "/";
        }
    }
    #endregion Properties
    
    
    ///////////////////
    #region // Functions
    ///////////////////
    private void Init()
    {
        // Creates one avatar per glatorian, in InfoController's order, each built from its id
        // only.
        avatars = new GlatorianAvatarInfo[InfoController.get.glatorians.Length];
        for(int i = 0; i < avatars.Length; i++)
        {
            avatars[i] = new GlatorianAvatarInfo(InfoController.get.glatorians[i].id);
        }
        // The array's size follows the enum counts, so adding an enum value changes the shape that
        // storageData writes.
        fightOpponentDefeatedCount = new int[System.Enum.GetValues(typeof(GlatorianLeague.ID)).Length, System.Enum.GetValues(typeof(GlatorianID)).Length];
    }
    
    public SavegameInfoList GetSavegames()
    {
        // Rebuilds the list if it is null; the no-argument SavegameInfoList constructor also calls
        // Update.
        if(savegameList == null)
            savegameList = new SavegameInfoList();
        return savegameList;
    }
    
    public string[] GetSavegameNames()
    {
        if(savegameList == null)
            savegameList = new SavegameInfoList();
        
        string[] names = new string[savegameList.Count];
        if(names.Length > 0)
        {
            for(int i = 0; i < names.Length; i++)
            {
                names[i] = savegameList[i].name;
            }
            // Sorted with the default string comparer, so the names can be in a different order
            // from the list itself.
            System.Array.Sort<string>(names);
        }
        return names;
    }
    
    public bool HasSavegame(string name)
    {
        foreach(SavegameInfo info in savegameList)
        {
            if(info.name == name)
                return true;
        }
        return false;
    }
    
    public SavegameInfo GetSavegame(string name)
    {
        // The first savegame whose name matches exactly is returned, and null is returned when
        // none match.
        foreach(SavegameInfo info in savegameList)
        {
            if(info.name == name)
                return info;
        }
        return null;
    }
    
    public bool RemoveSavegame(string name)
    {
        for(int i = 0; i < savegameList.Count; i++)
        {
            if(savegameList[i].name == name)
            {
                // Only the first savegame with that name is removed; true tells the caller that
                // one was found.
                savegameList.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public override string ToString()
    {
        string savegames = "";
        foreach(SavegameInfo info in savegameList)
        {
            // A comma and space follow each entry, so the text ends with ", " whenever there is at
            // least one savegame.
            savegames += info + ", ";
        }
        return string.Format("{0}, savegames: {1}", name, savegames);
    }

    public GlatorianAvatarInfo avatar
    {
        get
        {
            // The clamped value is written back to avatarIndex, so an out-of-range stored index is
            // corrected on read; for example, 15 with 10 avatars becomes 9.
            avatarIndex = Mathf.Clamp(avatarIndex, 0, avatars.Length - 1);
            return avatars[avatarIndex];
        }
    }

    public GlatorianAvatarInfo GetAvatar(GlatorianID id)
    {
        foreach(GlatorianAvatarInfo avatar in avatars)
        {
            if(avatar.id == id)
                return avatar;
        }
        return null;
    }

    /// <summary>
    /// If no avatar has the id, the selection stays as it was.
    /// </summary>
    public void SetAvatar(GlatorianID id)
    {
        for(int i = 0; i < avatars.Length; i++)
        {
            if(avatars[i].id == id)
            {
                avatarIndex = i;
                break;
            }
        }
    }
    
    /// <summary>
    /// Gets the fight count.  If both <paramref name="countWon"/> and <paramref name="countLost"/> are false, 0 is returned.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Int32"/>
    /// </returns>
    /// <param name='countWon'>
    /// How many games are won (Only multiplayer ones)
    /// </param>
    /// <param name='countLost'>
    /// How many games are lost
    /// </param>
    public int GetFightCount(bool countWon, bool countLost)
    {
        // Adds up every avatar's counts. For example, with one avatar at 3 won and 1 lost and
        // another at 2 won and 4 lost, (true, false) gives 5 and (true, true) gives 10.
        int count = 0;
        foreach(GlatorianAvatarInfo avatar in avatars)
        {
            count += (countWon ? avatar.fightsWon : 0)
                   + (countLost ? avatar.fightsLost : 0);
        }
        return count;
    }
    #endregion Functions
    

    ///////////////////
    #region // IStorable Members
    ///////////////////
    public string storageID
    {
        get{return this.GetType().ToString();}
    }
    
    public Hashtable storageData {
        get{
            Hashtable data = new Hashtable();
            data["name"] = name;
            data["password"] = password;
            data["email"] = email;
            // Each avatar is saved under origDir plus "Avatars" and its index. The directory is
            // reset to origDir afterwards, so later saves and the caller use the original
            // directory.
            string origDir = Storage.directory;
            data["avatarCount"] = avatars.Length;
            for(int i = 0; i < avatars.Length; i++)
            {
                Storage.directory = origDir + "Avatars" + i;
                Storage.Save(avatars[i]);
            }
            data["avatarIndex"] = avatarIndex;
            Storage.directory = origDir;
            
            //Save fight stats
            data["mostFightWonHealth"]          = mostFightWonHealth;
            data["lowestFightWonHealth"]        = lowestFightWonHealth;
            data["mostFightWonDamageTaken"]     = mostFightWonDamageTaken;
            data["lowestFightWonDamageTaken"]   = lowestFightWonDamageTaken;
            data["lowestSpikeWonOpponentScore"] = lowestSpikeWonOpponentScore;
            data["lowestFightWonHits"]          = lowestFightWonHits;
            data["mostFightLightHits"]          = mostFightLightHits;
            data["mostFightHeavyHits"]          = mostFightHeavyHits;
            data["mostFightThornaxHits"]        = mostFightThornaxHits;
            // Both dimensions are stored before the cells so the setter can size the array first.
            // Each cell's key spells out its two indices, for example
            // "fightOpponentDefeatedCount[1][2]".
            data["fightOpponentDefeatedCount.GetLength(0)"] = fightOpponentDefeatedCount.GetLength(0);
            data["fightOpponentDefeatedCount.GetLength(1)"] = fightOpponentDefeatedCount.GetLength(1);
            for(int i = 0; i < fightOpponentDefeatedCount.GetLength(0); i++)
            {
                for(int j = 0; j < fightOpponentDefeatedCount.GetLength(1); j++)
                {
                    data["fightOpponentDefeatedCount[" + i + "][" + j + "]"] = fightOpponentDefeatedCount[i, j];
                }
            }
            data["mostFightDodges"]             = mostFightDodges;
            data["mostFightParries"]            = mostFightParries;
            data["mostFightThornaxShots"]       = mostFightThornaxShots;
            data["mostFightTaunts"]             = mostFightTaunts;
            data["mostFightBackrolls"]          = mostFightBackrolls;

            data["mostFightOneHitDamagePercent"] = mostFightOneHitDamagePercent;
            data["mostFightHeal"]                = mostFightHeal;
            data["mostFightHitsSucceededPercent"] = mostFightHitsSucceededPercent;

            // Stored as the enum value itself; the setter casts it back to
            // InfoController.Difficulty.
            data["fightDifficulty"] = fightDifficulty;
            
            // Saving a profile also saves the Options and audio settings, into whatever directory
            // is active at this point.
            Storage.Save(Options.get);
            Storage.Save(AudioController.get);
            return data;
        }
        set{
            _name = (string) value["name"];
            _password = (string) value["password"];
            _email = (string) value["email"];
            string origDir = Storage.directory;
            // The stored avatar count decides how many avatar entries are loaded. Each one is read
            // from the same per-index subdirectory used when saving.
            avatars = new GlatorianAvatarInfo[(int) value["avatarCount"]];
            for(int i = 0; i < avatars.Length; i++)
            {
                Storage.directory = origDir + "Avatars" + i;
                avatars[i] = new GlatorianAvatarInfo();
                Storage.Load(avatars[i]);
            }
            // Not range-checked here; the avatar property clamps it on read.
            avatarIndex = (int) value["avatarIndex"];
            Storage.directory = origDir;
            
            //Load fight stats
            mostFightWonHealth          = (float)   value["mostFightWonHealth"];
            lowestFightWonHealth        = (float)   value["lowestFightWonHealth"];
            mostFightWonDamageTaken     = (float)   value["mostFightWonDamageTaken"];
            lowestFightWonDamageTaken   = (float)   value["lowestFightWonDamageTaken"];
            lowestSpikeWonOpponentScore = (int)     value["lowestSpikeWonOpponentScore"];
            lowestFightWonHits          = (int)     value["lowestFightWonHits"];
            mostFightLightHits          = (int)     value["mostFightLightHits"];
            mostFightHeavyHits          = (int)     value["mostFightHeavyHits"];
            mostFightThornaxHits        = (int)     value["mostFightThornaxHits"];
            // The stored dimensions replace the shape set by Init. Every cell key for those
            // dimensions must be present, or the cast to int throws.
            fightOpponentDefeatedCount  = new int[(int) value["fightOpponentDefeatedCount.GetLength(0)"],
                                                  (int) value["fightOpponentDefeatedCount.GetLength(1)"]];
            for(int i = 0; i < fightOpponentDefeatedCount.GetLength(0); i++)
            {
                for(int j = 0; j < fightOpponentDefeatedCount.GetLength(1); j++)
                {
                    fightOpponentDefeatedCount[i, j] = (int) value["fightOpponentDefeatedCount[" + i + "][" + j + "]"];
                }
            }
            mostFightDodges             = (int)     value["mostFightDodges"];
            mostFightParries            = (int)     value["mostFightParries"];
            mostFightThornaxShots       = (int)     value["mostFightThornaxShots"];
            mostFightTaunts             = (int)     value["mostFightTaunts"];
            mostFightBackrolls          = (int)     value["mostFightBackrolls"];

            mostFightOneHitDamagePercent = (float) value["mostFightOneHitDamagePercent"];
            mostFightHeal                = (float) value["mostFightHeal"];
            mostFightHitsSucceededPercent = (float)value["mostFightHitsSucceededPercent"];

            fightDifficulty = (InfoController.Difficulty) value["fightDifficulty"];

            // Loading a profile also loads the Options and audio settings; for Options, this fills
            // shadow and applies it.
            Storage.Load(Options.get);
            Storage.Load(AudioController.get);
        }
    }

    public Hashtable storageDataDefaults
    {
        get
        {
            Hashtable storageData = new Hashtable();
            storageData["name"] = Local.STR["DefaultProfileName"];
            storageData["password"] = "";
            storageData["email"] = "";
            // Reading the defaults also rebuilds this profile's avatar list and resets Options and
            // audio to their defaults.
            avatars = new GlatorianAvatarInfo[InfoController.get.glatorians.Length];
            for(int i = 0; i < avatars.Length; i++)
            {
                avatars[i] = new GlatorianAvatarInfo(InfoController.get.glatorians[i].id);
            }
            Options.get.storageData = Options.get.storageDataDefaults;
            AudioController.get.storageData = AudioController.get.storageDataDefaults;
            // The setter reads every key of storageData: the others come from a new profile's starting values
            foreach(DictionaryEntry entry in new PlayerProfile().storageData)
                if(!storageData.ContainsKey(entry.Key)) storageData[entry.Key] = entry.Value;
            return storageData;
        }
    }
    #endregion
}
