using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds information about a specific Glatorian including the glatorian ID.
/// <para>Stats of the glatorian can be retrived via the base stats of the Glatorian in the 
/// glatorian info list and also via the list of added stats in the player profile
/// </para>
/// </summary>
[Serializable]
public class GlatorianInfo : IStorable {
    /// <summary>The glatorian ID of this glatorian info</summary>
    public GlatorianID id = GlatorianID.Skrall;
    
    /// <summary>The added stats for this glatorian coming from player profile</summary>
    public GlatorianStats addedStats = new GlatorianStats();

    /// <summary>Used by the menu system to keep track if the glatorian can kick or not</summary>
    [HideInInspector]
    public bool canKick = true;

    /// <summary>Used by the menu system to keep track if the glatorian can backroll or not</summary>
    [HideInInspector]
    public bool canBackroll = true;

    /// <summary>The stats for this glatorian (merge of base and added)</summary>
    public GlatorianStats stats {
        get {
            return InfoController.get.GetGlatorianBaseInfo(id).baseStats + addedStats;
        }
    } // stats

    public string storageID {
        get {
            return GetType().ToString();
        }
    }

    /// <summary>
    /// Get or set the added stats and the id of this GlatorianInfo instance
    /// </summary>
    public Hashtable storageData {
        get {
            Hashtable data = new Hashtable();
            data["id"] = id;

            // Save the additional stats
            Storage.Save(addedStats);

            return data;
        }
        set {
            id = (GlatorianID)value["id"];

            // Load the additional stats
            Storage.Load(addedStats = new GlatorianStats());
        } // set
    } // storageData

    public Hashtable storageDataDefaults {
        get {
            Hashtable data = new Hashtable();

            id = GlatorianID.Skrall;
            addedStats = new GlatorianStats();

            return data;
        } // get
    } // storageDataDefaults
} // GlatorianInfo

public class GlatorianInfo_Storage
{
}
