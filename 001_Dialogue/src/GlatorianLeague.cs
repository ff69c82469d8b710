using System;

/// <summary>
/// Holds information about a single league: Contains enums for league positions
/// </summary>
[Serializable]
public class GlatorianLeague
{
    /// <summary>Used for easy reference to the id or name of the league</summary>
    public ID leagueID;

    /// <summary>List of glatorians competing in this league</summary>
    public GlatorianInfo[] glatorians = new GlatorianInfo[] { };

    /// <summary>All the different league ids</summary>
    public enum ID
    {
        LEAGUE_ONE = 0,
        LEAGUE_TWO = 1,
        LEAGUE_THREE = 2,
        LEAGUE_FOUR = 3,
        LEAGUE_FIVE = 4
    } // ID

    /// <summary>All the possible positions in a league</summary>
    public enum Position
    {
        FIRST = 0,
        SECOND = 1,
        THIRD = 2,
        FOURTH = 3,
        FIFTH = 4,
        SIXTH = 5
    } // Position
} // GlatorianLeague
