/*
 * A serializable glatorian record holding an id, base stats and fight AI, stored as an IStorable.
 * The hash holds only the id, while baseStats is saved and loaded as a separate storable through
 * Storage; fightAI is not stored.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class GlatorianBaseInfo : IStorable {
    public GlatorianID id = GlatorianID.Skrall;
    public GlatorianStats baseStats;
    public GlatorianFightAIBehaviour fightAI;

    public string storageID { get { return GetType().ToString(); } }
    public Hashtable storageData
    {
        get
        {
            Hashtable hash = new Hashtable();
            hash["id"] = this.id;
            Storage.Save(this.baseStats);
            return hash;
        }
        set
        {
            this.id = (GlatorianID)value["id"];
            // A fresh GlatorianStats object replaces the old one before loading into it.
            Storage.Load(this.baseStats = new GlatorianStats());
        }
    }
    public Hashtable storageDataDefaults
    {
        get
        {
            Hashtable hash = new Hashtable();
            // The defaults getter also resets id to Skrall and baseStats to empty stats, and
            // returns an empty hash.
            this.id = GlatorianID.Skrall;
            this.baseStats = new GlatorianStats();
            return hash;
        }
    }
}
