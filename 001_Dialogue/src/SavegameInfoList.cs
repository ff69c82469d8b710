using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/**
 * SavegameInfoList holds the SavegameInfo objects of a player profile and
 * allows looking them up and removing them by savegame name.
 */
public class SavegameInfoList : List<SavegameInfo>
{
    public SavegameInfoList() : this(true) {}
    public SavegameInfoList(bool update)
    {
        if(update)
            Update();
    }
    
    //Copy of the list
    public SavegameInfoList Copy()
    {
        SavegameInfoList copy = new SavegameInfoList(false);
        copy.AddRange(this);
        return copy;
    }

    public bool Contains(string savegameName)
    {
        bool contains = false;
        for(int i = 0; !contains && i < Count; i++)
        {
            contains = this[i].name == savegameName;
        }
        return contains;
    }
    
    public void Remove(string savegameName)
    {
        bool found = false;
        for(int i = 0; !found && i < Count; i++)
        {
            if(this[i].name == savegameName)
            {
                RemoveAt(i);
                found = true;
            }
        }

        if(!found)
            Debug.Log("Unable to remove \"" + savegameName + "\" from savegame list, because no such savegame was found");
    }
    
    /** 
     * Function only logs that updating the savegame list does nothing.
     */
    public void Update()
    {
        Debug.Log(this.GetType().ToString() + ".Update() does nothing");
    }
}
