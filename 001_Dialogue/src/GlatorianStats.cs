using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class GlatorianStats : IStorable {
    /// <summary>Maximum stat value of all glaotrian stats</summary>
    public const int MAX_STAT_VALUE = 40;

    /// <summary>Agility - Used for dodging and to calculate how fast a glatorian regains stamina</summary>
    public int agility;
    /// <summary>Strength - Used to calculate weapon damage</summary>
    public int strength;
    /// <summary>Toughness - Used to calculate health of a glatorian</summary>
    public int toughness;
    /// <summary>Mind - Used mainly for the tournament where this stat is used to unlock certain events</summary>
    public int mind;
    /// <summary>Damage data for a single glatorian</summary>
    [HideInInspector]
    public GlatorianDamageUpgrades damage;

    /// <summary>Default constructor - sets default stat values</summary>
    public GlatorianStats()
        : this(0, 0, 0, 0, new GlatorianDamageUpgrades()) {
    } // GlatorianStats

    /// <summary>Constructor for a GlatorianStat instance</summary>
    /// <param name="agility">Agility stat</param>
    /// <param name="strength">Strength stat</param>
    /// <param name="toughness">Toughness stat</param>
    /// <param name="mind">Mind stat</param>
    public GlatorianStats(int agility, int strength, int toughness, int mind,
        GlatorianDamageUpgrades damage) {
        // Use the arguments to set the local variables
        this.agility = agility;
        this.strength = strength;
        this.toughness = toughness;
        this.mind = mind;
        this.damage = damage;
    } // GlatorianStats

    /// <summary>
    /// Outputs a string format of the stats for debugging
    /// </summary>
    /// <returns>The stats in a string format</returns>
    public override string ToString() {

        return "ag:" + agility + " st:" + strength + " to:" + toughness + " mi:" + mind;
    } // ToString

    public string storageID {
        get {
            return GetType().ToString();
        }
    }
    
    /// <summary>
    /// Get or set the storage data used from the player profile
    /// </summary>
    public Hashtable storageData {
        get {
            Hashtable data = new Hashtable();
            data["agility"] = agility;
            data["strength"] = strength;
            data["toughness"] = toughness;
            data["mind"] = mind;
            data["lightDamage"] = damage.lightDamage;
            data["heavyDamage"] = damage.heavyDamage;
            data["kickDamage"] = damage.kickDamage;
            data["thornaxDamage"] = damage.thornaxDamage;
            data["blockDamage"] = damage.blockDamage;
            return data;
        }
        set {
            agility = (int) value["agility"];
            strength = (int) value["strength"];
            toughness = (int) value["toughness"];
            mind = (int) value["mind"];
            damage = new GlatorianDamageUpgrades((int) value["lightDamage"], (int) value["heavyDamage"],
                (int) value["kickDamage"], (int) value["thornaxDamage"], (int) value["blockDamage"]);
        }
    } // storageData

    public Hashtable storageDataDefaults {
        get {
            Hashtable data = new Hashtable();
            agility = 10;
            strength = 10;
            toughness = 10;
            mind = 10;
            return data;
        } // get
    } // storageDataDefaults

    /// <summary>Based added to base gives the totals</summary>
    /// <param name="a">Base glatorian stats</param>
    /// <param name="b">Bonus stats</param>
    /// <returns>Total stats of the glatorian</returns>
    public static GlatorianStats operator +(GlatorianStats a, GlatorianStats b) {
        return new GlatorianStats(a.agility + b.agility, a.strength + b.strength,
            a.toughness + b.toughness, a.mind + b.mind, a.damage + b.damage);
    } // +
} // GlatorianStats

public class GlatorianStats_Storage
{
}
