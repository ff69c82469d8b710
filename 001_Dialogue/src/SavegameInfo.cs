using UnityEngine;
using System;
using System.Collections;

/**
 * SavegameInfo is the savegame info kept in savegame lists.  It checks for
 * equality with one other object (namely savegame name).
 */
public class SavegameInfo : BasicSavegameInfo, IEquatable<SavegameInfo>, IStorable
{
    #region Member functions
    public SavegameInfo(string name) : this(name, DateTime.Now)
    {
    }
    public SavegameInfo(string name, DateTime time) : base(name, time)
    {
    }

    //Equality function
    public new bool Equals(SavegameInfo other)
    {
        return base.Equals(other as BasicSavegameInfo);
    }
    #endregion Member functions

    #region IStorable Members
    public override Hashtable storageData {
        get {
            return base.storageData;
        }
        set {
            base.storageData = value;
        }
    }

    public override Hashtable storageDataDefaults
    {
        get
        {
            return base.storageDataDefaults;
        }
    }
    #endregion
}
