/*
 * A serializable set of five damage bonuses, one for each attack kind plus blocking. All five
 * default to zero, and two sets can be added together field by field.
 */
using UnityEngine;
using System;

[Serializable]
public class GlatorianDamageUpgrades
{
    public int lightDamage;
    public int heavyDamage;
    public int kickDamage;
    public int thornaxDamage;
    public int blockDamage;

    public GlatorianDamageUpgrades() : this(0, 0, 0, 0, 0)
    {
    }

    public GlatorianDamageUpgrades(int lightDamage, int heavyDamage, int kickDamage, int thornaxDamage, int blockDamage)
    {
        this.lightDamage = lightDamage;
        this.heavyDamage = heavyDamage;
        this.kickDamage = kickDamage;
        this.thornaxDamage = thornaxDamage;
        this.blockDamage = blockDamage;
    }

    /// <summary>
    /// Returns a new object and leaves both operands unchanged. For example, a light damage of 2
    /// plus 3 gives 5. Passing null for either operand throws.
    /// </summary>
    public static GlatorianDamageUpgrades operator +(GlatorianDamageUpgrades a, GlatorianDamageUpgrades b)
    {
        return new GlatorianDamageUpgrades(
              a.lightDamage + b.lightDamage,
              a.heavyDamage + b.heavyDamage,
              a.kickDamage + b.kickDamage,
              a.thornaxDamage + b.thornaxDamage,
              a.blockDamage + b.blockDamage
        );
    }
}
