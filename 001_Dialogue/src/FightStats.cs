/*
 * Per-fight counters for one fighter. The eight attack and hit counters go through properties that
 * call UpdateStat, which stores the value and raises OnStatsUpdated with the matching StatType.
 * Parries, dodges, taunts, backrolls, mostHitDamage and healed are plain fields, so writing them
 * raises no event. totalHits and totalHitSuccess are derived from the four attack kinds, and
 * ResetRoundStats zeroes every counter.
 */
using UnityEngine;

public class FightStats
{
    /// <summary>
    /// Tells subscribers which counter changed when OnStatsUpdated fires.
    /// </summary>
    public enum StatType
    {
        LIGHT_ATTACKS = 0,
        LIGHT_HITS = 1,
        HEAVY_ATTACKS = 2,
        HEAVY_HITS = 3,
        THORNAX_ATTACKS = 4,
        THORNAX_HITS = 5,
        KICK_ATTACKS = 6,
        KICK_HITS = 7,
        PARRIES = 8,
        DODGES = 9,
        TAUNTS = 10,
        BACKROLLS = 11,
    }

    public delegate void StatUpdatedEventHandler(FightStats stats, StatType type);

    /// <summary>
    /// Null when nothing is subscribed; UpdateStat checks for that before invoking.
    /// </summary>
    public event StatUpdatedEventHandler OnStatsUpdated;

    private int _lightAttacks;
    private int _lightHits;
    /// <summary>
    /// These backing fields are public, so assigning them directly stores the value without going
    /// through UpdateStat or raising the event.
    /// </summary>
    public int _heavyAttacks;
    public int _heavyHits;
    public int _thornaxAttacks;
    public int _thornaxHits;
    public int _kickAttacks;
    public int _kickHits;
    public int parries;
    public int dodges;
    public int taunts;
    public int backrolls;
    public float mostHitDamage;
    public float healed;

    public int lightAttacks
    {
        get { return _lightAttacks; }
        set { UpdateStat(ref _lightAttacks, value, StatType.LIGHT_ATTACKS); }
    }

    public int lightHits
    {
        get { return _lightHits; }
        set { UpdateStat(ref _lightHits, value, StatType.LIGHT_HITS); }
    }

    public int heavyAttacks
    {
        get { return _heavyAttacks; }
        set { UpdateStat(ref _heavyAttacks, value, StatType.HEAVY_ATTACKS); }
    }

    public int heavyHits
    {
        get { return _heavyHits; }
        set { UpdateStat(ref _heavyHits, value, StatType.HEAVY_HITS); }
    }

    public int thornaxAttacks
    {
        get { return _thornaxAttacks; }
        set { UpdateStat(ref _thornaxAttacks, value, StatType.THORNAX_ATTACKS); }
    }

    public int thornaxHits
    {
        get { return _thornaxHits; }
        set { UpdateStat(ref _thornaxHits, value, StatType.THORNAX_HITS); }
    }

    public int kickAttacks
    {
        get { return _kickAttacks; }
        set { UpdateStat(ref _kickAttacks, value, StatType.KICK_ATTACKS); }
    }

    public int kickHits
    {
        get { return _kickHits; }
        set { UpdateStat(ref _kickHits, value, StatType.KICK_HITS); }
    }

    public int totalHits
    {
        get { return lightHits + heavyHits + thornaxHits + kickHits; }
    }

    /// <summary>
    /// Returns a fraction from 0 to 1, not a percentage. For example, 3 hits over 4 attacks gives
    /// 0.75; zero attacks gives 0 instead of dividing by zero.
    /// </summary>
    public float totalHitSuccess
    {
        get { int attacks = lightAttacks + heavyAttacks + thornaxAttacks + kickAttacks; return attacks != 0 ? totalHits / (float)attacks : 0f; }
    }

    public void ResetRoundStats()
    {
        // Resetting through the properties raises eight OnStatsUpdated events, one for each attack
        // and hit counter.
        lightAttacks = 0;
        lightHits = 0;
        heavyAttacks = 0;
        heavyHits = 0;
        thornaxAttacks = 0;
        thornaxHits = 0;
        kickAttacks = 0;
        kickHits = 0;
        parries = 0;
        dodges = 0;
        taunts = 0;
        backrolls = 0;
        mostHitDamage = 0f;
        healed = 0f;
    }

    /// <summary>
    /// Writes the backing field through ref and raises the event on every set, even when the value
    /// is unchanged.
    /// </summary>
    private void UpdateStat(ref int stat, int value, StatType type)
    {
        stat = value;
        if (OnStatsUpdated != null)
        {
            OnStatsUpdated(this, type);
        }
    }
}
