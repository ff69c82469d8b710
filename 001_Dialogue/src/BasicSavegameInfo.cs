/*
 * Holds a savegame's name and time, sorts savegames by time through a comparer, treats two infos
 * as equal when their names match, and converts to and from a Hashtable for the IStorable storage
 * interface. The time is written as an ISO 8601 round-trip string with the invariant culture and
 * is parsed back with the same culture, so a saved value reads back the same whatever the
 * machine's locale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * BasicSavegameInfo is a flat-struct that contains everything needed to handle
 * savegames across different game modes.  It checks for equality with one
 * other object (namely savegame name).
 */
public class BasicSavegameInfo : IEquatable<BasicSavegameInfo>, IStorable
{
    #region IComparers
    /**
     * Comparers for sorting savegames by date
     */
    public class DateComparer : IComparer<BasicSavegameInfo>
    {
        /// <summary>
        /// A null x returns 1 and a null y returns -1, so nulls go after every non-null entry in an
        /// ascending sort. For example, x at 10:00 and y at 11:00 gives -1, so x comes first.
        /// </summary>
        public int Compare(BasicSavegameInfo x, BasicSavegameInfo y)
        {
            if(x == null)
                return 1;
            if(y == null)
                return -1;
            if(x.time < y.time)
                return -1;
            if(x.time > y.time)
                return 1;
            
            return 0;
        }
    }

    public class DateComparer<T> : IComparer<T> where T : BasicSavegameInfo
    {
        public int Compare(T x, T y)
        {
            // Hands off to the non-generic comparer, so typed lists of subclasses sort by the same
            // rule.
            return new BasicSavegameInfo.DateComparer().Compare(x, y);
        }
    }
    #endregion IComparers

    #region Member functions
    
    /**
     * Constructor
     */
    public BasicSavegameInfo(string name) : this(name, DateTime.Now)
    {
    }
    
    public BasicSavegameInfo(string name, DateTime time)
    {
        // Only the exact empty string is replaced; a null name is kept as it is.
        if(name == "")
        {
            name = "DefaultSavegame";
            Debug.Log("Savegame name was empty. The savegame will be saved as: " + name);
        }
        this.name = name;
        this.time = time; 
    }
    
    //Override ToString()
    public override string ToString()
    {
        return string.Format("{0} {1}", name, time);
    }
    
    //Equality function
    public bool Equals(BasicSavegameInfo other)
    {
        // Only names are compared, so two infos with the same name and different times count as
        // equal.
        return name == other.name;
    }
    #endregion Member functions

    #region Member variables
    public string name;			//Savegame name
    public DateTime time;		//Savegame dates
    #endregion Member variables

    #region IStorable Members
    public string storageID
    {
        get
        {
            return "SavegameInfo";
        }
    }

    public virtual Hashtable storageData
    {
        get{
            Hashtable data = new Hashtable();
            data["name"] = name;
            data["time"] = time.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
            return data;
        }
        set{
            name = (string) value["name"];
            time = DateTime.Parse((string) value["time"], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public virtual Hashtable storageDataDefaults
    {
        get
        {
            Hashtable data = new Hashtable();
            data["name"] = "DefaultName";
            data["time"] = DateTime.Now.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
            return data;
        }
    }
    #endregion
}
