/*
 * Manages the list of player profiles and which one is in use, through a singleton loaded from
 * Resources and kept across scene loads. Profiles are identified by name: AddProfile refuses a
 * duplicate, and lookup, selection and deletion use the first name match. When the list is empty,
 * currentProfile adds and selects a guest profile, and an out-of-range index falls back to 0.
 * Storage writes each profile to a "PlayerProfile" plus index directory and reloads them by trying
 * indices from 0 upward until a load fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Player profile controller.
/// Serves interface to player profiles.
/// </summary>
public class PlayerProfileController : MonoBehaviour, IStorable
{
    ///////////////////
    #region // Variables
    ///////////////////
    public const string profileDirectory = "Profiles";

    private static PlayerProfileController instance;    //Unity singleton instance
    private List<PlayerProfile> profileList = new List<PlayerProfile>();	//List of profiles
    /// <summary>
    /// -1 means no profile is chosen; currentProfile turns any out-of-range value into 0.
    /// </summary>
    private int currentProfileIndex = -1;	//Index of currently used profile
    #endregion Variables

    ///////////////////
    #region // Properties
    ///////////////////
    public static PlayerProfileController get
    {
        get
        {
            if(instance == null)
            {
                instance = Resources.Load("Standard/EditMode/PlayerProfileController", typeof(PlayerProfileController)) as PlayerProfileController;
                // Keeps the loaded controller alive across scene changes.
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }
    //Array accessor
    public PlayerProfile this[int index]
    {
        get{return profileList[index];}
        set{profileList[index] = value;}
    }
    //Length property
    public int Count
    {
        get{return profileList.Count;}
    }
    //Currently used profile
    public PlayerProfile currentProfile
    {
        get
        {
            if(profileList.Count == 0)
            {
                // With an empty list, this adds a guest profile and selects it, so the indexing
                // below has an entry to return.
                UseGuestProfile();
            }
            if(currentProfileIndex < 0 || currentProfileIndex >= profileList.Count)
            {
                currentProfileIndex = 0;
            }
            return profileList[currentProfileIndex];
        }
    }
    #endregion Properties


    ///////////////////
    #region // Functions
    ///////////////////
    //Set current profile
    public bool SetCurrentProfile(string name)
    {
        bool success = false;
        for(int i = 0; i < profileList.Count; i++)
        {
            if(profileList[i].name == name)
            {
                currentProfileIndex = i;
                success = true;
                break;
            }
        }

        return success;
    }
    
    //Adds a new profile to profile list
    public bool AddProfile(PlayerProfile profile)
    {
        bool exists = ProfileExists(profile.name);
        if(!exists)
        {
            profileList.Add(profile);
        }

        return !exists;	//If not profile with the same name doesn't exist -> add -> success
    }
    
    //Creates a guest profile
    public void UseGuestProfile()
    {
        // The guest is named "Default", not the localized default profile name, so canSave treats
        // it by that literal name.
        PlayerProfile guestProfile = new PlayerProfile("Default", "",
                                                       "", PlayerProfile.Type.GUEST);
        AddProfile(guestProfile);
        SetCurrentProfile(guestProfile.name);
        Debug.Log("Using guest profile \"" + get.currentProfile.name + "\"");
    }
    
    //Returns a profile that has specific name
    //Returns current profile if name not found!
    public PlayerProfile GetProfile(string name)
    {
        for(int i = 0; i < profileList.Count; i++)
        {
            if(profileList[i].name == name)
                return profileList[i];
        }

        return currentProfile;
    }
    
    //Deletes profile after name specifiyng profile has been found
    public void DeleteProfile(string name)
    {
        for(int i = 0; i < profileList.Count; i++)
        {
            if(profileList[i].name == name)
            {
                profileList.RemoveAt(i);
                // If an earlier profile is removed, the index shifts down so it stays on the same
                // profile; for example, index 3 becomes 2 when profile 1 is deleted. Deleting the
                // current or a later profile only clamps the index to the new last position: with
                // 2 profiles and index 1, deleting the second leaves 0, and emptying the list
                // gives -1.
                if(i < currentProfileIndex)
                    currentProfileIndex--;
                else
                    currentProfileIndex = Mathf.Min(profileList.Count - 1, currentProfileIndex);
                break;
            }
        }
    }
    
    //Deletes all profiles
    public void ClearProfiles()
    {
        // currentProfileIndex is not changed here; currentProfile corrects it on the next read.
        profileList.Clear();
    }
    
    //Checks if profile exists in profile list
    public bool ProfileExists(string profileName)
    {
        bool exists = false;
        // The comma expression sets exists before i advances, so the loop stops at the first
        // match.
        for(int i = 0; i < profileList.Count && !exists; exists = profileList[i].name == profileName, i++);
        return exists;
    }
    
    //Gets profile names in an array
    public string[] GetProfileNames()
    {
        string[] names;
        if(profileList != null)
        {
            names = new string[profileList.Count];
            if(names.Length > 0)
            {
                for(int i = 0; i < names.Length; i++)
                {
                    names[i] = get[i].name;
                }
                // Names are sorted, so their positions do not match profile indices.
                System.Array.Sort<string>(names);
            }
        }
        else
        {
            names = new string[0];
        }
        return names;
    }
    #endregion Functions
    
    
    ///////////////////
    #region // IStorable Members
    ///////////////////
    public string storageID
    {
        get{return "PlayerProfileController";}
    }
    
    public Hashtable storageData
    {
        get{
            Hashtable storageData = new Hashtable();
            for(int i = 0; i < profileList.Count; i++)
            {
                // Each profile goes to its own directory by list position, and Storage.directory
                // is left at the last one after the loop.
                Storage.directory = "PlayerProfile" + i;
                Storage.Save(profileList[i]);
            }
            storageData["currentProfileIndex"] = currentProfileIndex;
            return storageData;
        }
        set{
            profileList = new List<PlayerProfile>();
            
            int i = 0;
            bool success;
            do
            {
                // Indices are tried from 0 upward and the first failed load ends the loop, so a
                // gap in the numbering drops every profile after it.
                ChangeStorageDirectory(i);
                PlayerProfile profile = new PlayerProfile();
                success = Storage.Load(profile);
                if(success)
                {
                    profileList.Add(profile);
                    ++i;
                }
            }while(success);
            if(profileList.Count > 0)
            {
                // The stored index is clamped into the loaded range (for example, 5 with 3
                // profiles becomes 2), and the storage directory is then set to the selected
                // profile's directory.
                currentProfileIndex = (int) value["currentProfileIndex"];
                if(currentProfileIndex >= profileList.Count)
                    currentProfileIndex = profileList.Count - 1;
                else if(currentProfileIndex < 0)
                    currentProfileIndex = 0;
                ChangeStorageDirectory(currentProfileIndex);
            }
            else
            {
                currentProfileIndex = -1;
            }
        }
    }

    public Hashtable storageDataDefaults
    {
        get
        {
            Hashtable storageData = new Hashtable();
            storageData["currentProfileIndex"] = -1;
            return storageData;
        }
    }
    #endregion

    #region private
    private void ChangeStorageDirectory(int profileIndex)
    {
        // A negative index leaves Storage.directory unchanged and only logs a warning.
        if(profileIndex >= 0)
            Storage.directory = "PlayerProfile" + profileIndex;
        else
            Debug.LogWarning(string.Format("Unable to change storage directory because the profile index is negative ({0})", profileIndex));
    }
    #endregion private
}
