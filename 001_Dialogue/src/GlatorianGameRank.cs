/*
 * A league and position pair used as a progress marker, stored in IStorable form with both enum
 * values in the hash. A new rank starts at FIFTH in LEAGUE_ONE.
 */
using UnityEngine;
using System.Collections;
using System;

public class GlatorianGameRank : IStorable {
    public GlatorianLeague.ID league = GlatorianLeague.ID.LEAGUE_ONE;
    public GlatorianLeague.Position position = GlatorianLeague.Position.FIFTH;

    /// <summary>
    /// Sets the neigboring enemy to current
    /// </summary>
    public void Advance()
    {
        // Beating FIRST sets a "League<league> completed" variable and moves to FIFTH of the next
        // league. In LEAGUE_FIVE the rank stays at FIRST, and the variable is set again on each
        // call.
        if (position == GlatorianLeague.Position.FIRST)
        {
            InfoController.get.SetVariable(String.Format("League{0} completed", league));

            if (league < GlatorianLeague.ID.LEAGUE_FIVE)
            {
                league++;
                position = GlatorianLeague.Position.FIFTH;
            }
        }
        else
        {
            // Decrementing moves to the position with the next lower enum value.
            position--;
        }
    }

    public override string ToString()
    {
        return position + " in " + league;
    }

    public string storageID { get { return GetType().ToString(); } }
    public Hashtable storageData
    {
        get
        {
            Hashtable hash = new Hashtable();

            hash["league"] = league;
            hash["position"] = position;

            return hash;
        }
        set
        {
            league = (GlatorianLeague.ID)value["league"];
            position = (GlatorianLeague.Position)value["position"];
        }
    }
    public Hashtable storageDataDefaults
    {
        get
        {
            Hashtable hash = new Hashtable();

            league = GlatorianLeague.ID.LEAGUE_ONE;
            // The defaults use SIXTH, while the field initializer uses FIFTH.
            position = GlatorianLeague.Position.SIXTH;

            return hash;
        }
    }
}
