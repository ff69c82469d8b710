/*
 * The player's avatar record, extending GlatorianInfo with league, spike and tower progress,
 * unspent stat points, and win, loss and draw counts. WinFight and LoseFight update these counts
 * and the current PlayerProfile's records. A league win then calls AdvanceInLeague, which moves
 * bestFightOpponent forward and grants stat points; a tower win calls AdvanceInTower, which grants
 * that level's reward. GetOpponent turns a rank into a league member. storageData saves the base
 * data and counters in one hash, while each of the three ranks is saved as its own storable in a
 * separate Storage directory.
 */
using UnityEngine;
using System.Collections;

public class GlatorianAvatarInfo : GlatorianInfo, IStorable
{
    /// <summary>
    /// bestFightOpponent is the furthest rank reached, and fightOpponent is the rank currently
    /// being fought; progress happens only when the two are equal.
    /// </summary>
    public GlatorianGameRank bestFightOpponent = new GlatorianGameRank();
    public GlatorianGameRank fightOpponent = new GlatorianGameRank();
    public GlatorianGameRank spikeOpponent = new GlatorianGameRank();

    public bool fightGameCompleted;

    public int towerLevel = 0;
    public bool towerGameCompleted;

    /// <summary>
    /// Set by a tower win that still has a level to reward. Cleared by non-two-player fight losses,
    /// spike losses and draws, and tower wins after the tower is completed.
    /// </summary>
    public GlatorianTowerLevelReward lastLevelReward;

    public int unusedStatPoints = 0;

    private int _fightsWon;
    /// <summary>
    /// The counters have private setters, so they change only through the Win, Lose and Draw
    /// methods and through loading storageData.
    /// </summary>
    public int fightsTotal
    {
        get { return fightsWon + fightsLost; }
    }
    public int fightsWon
    {
        get { return _fightsWon; }
        private set { _fightsWon = value; }
    }

    private int _fightsLost;
    public int fightsLost
    {
        get { return _fightsLost; }
        private set { _fightsLost = value; }
    }

    private int _spikesWon;
    private int _spikesLost;
    private int _spikesDraw;
    public int spikesTotal
    {
        get { return spikesWon + spikesLost + spikesDraw; }
    }
    public int spikesWon
    {
        get { return _spikesWon; }
        private set { _spikesWon = value; }
    }
    public int spikesLost
    {
        get { return _spikesLost; }
        private set { _spikesLost = value; }
    }
    public int spikesDraw
    {
        get { return _spikesDraw; }
        private set { _spikesDraw = value; }
    }

    public GlatorianInfo GetOpponent(GlatorianLeague[] leagues, GlatorianGameRank opponentRank)
    {
        // Selects the league by the current profile avatar's fightOpponent.league, not by this
        // object's own field.
        return GetOpponent(leagues[(int)PlayerProfileController.get.currentProfile.avatar.fightOpponent.league], opponentRank);
    }

    public GlatorianInfo GetOpponent(GlatorianLeague league, GlatorianGameRank opponentRank)
    {
        GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
        // With N Position values, i starts at N-1, and each league member whose id differs from
        // the avatar's lowers it by one before comparing. So the first other member maps to
        // position value N-2, the next to N-3, and so on.
        int i = System.Enum.GetValues(typeof(GlatorianLeague.Position)).Length - 1;
        foreach (GlatorianInfo gi in league.glatorians)
        {
            if (gi.id != avatar.id)
            {
                i--;

                if (i == (int)opponentRank.position)
                {
                    return gi;
                }
            }
        }

        // When no member matches, a warning is logged and the avatar itself is returned as the
        // opponent.
        Debug.LogWarning("Unable to get opponent: " + opponentRank + " " + league.leagueID + ". Will play with myself instead (" + avatar.id + ")");
        return avatar;
    }

    public GlatorianAvatarInfo() : this(GlatorianID.Skrall)
    {
    }

    public GlatorianAvatarInfo(GlatorianID id)
    {
        this.id = id;

        // Each new avatar starts with its own empty GlatorianStats for added stats.
        this.addedStats = new GlatorianStats();
    }

    public void WinFight(InfoController.GameMode gameMode, FightStats fightStats, Glatorian glatorian, GlatorianID opponentID)
    {
        // A two-player fight only bumps the profile's two-player win count; none of the avatar's
        // own counters or records change.
        if (gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT)
        {
            PlayerProfileController.get.currentProfile.twoPlayerGamesWon++;
        }
        else
        {
            PlayerProfile profile = PlayerProfileController.get.currentProfile;

            profile.mostFightWonHealth = Mathf.Max(profile.mostFightWonHealth, glatorian.health);
            profile.lowestFightWonHealth = Mathf.Min(profile.lowestFightWonHealth, glatorian.health);
            // Damage taken is maxHealth minus remaining health. For example, 100 and 35 give 65.
            profile.mostFightWonDamageTaken = Mathf.Max(profile.mostFightWonDamageTaken, glatorian.maxHealth - glatorian.health);
            profile.lowestFightWonDamageTaken = Mathf.Min(profile.lowestFightWonDamageTaken, glatorian.maxHealth - glatorian.health);

            if (fightStats != null)
            {
                // Per-hit records are skipped when fightStats is null. This sum counts light,
                // heavy and thornax hits only.
                profile.lowestFightWonHits = Mathf.Min(profile.lowestFightWonHits, fightStats.lightHits + fightStats.heavyHits + fightStats.thornaxHits);
                profile.mostFightLightHits = Mathf.Max(profile.mostFightLightHits, fightStats.lightHits);
                profile.mostFightHeavyHits = Mathf.Max(profile.mostFightHeavyHits, fightStats.heavyHits);
                profile.mostFightThornaxHits = Mathf.Max(profile.mostFightThornaxHits, fightStats.thornaxHits);
                profile.mostFightDodges = Mathf.Max(profile.mostFightDodges, fightStats.dodges);
                profile.mostFightParries = Mathf.Max(profile.mostFightParries, fightStats.parries);
                profile.mostFightThornaxShots = Mathf.Max(profile.mostFightThornaxShots, fightStats.thornaxAttacks);
                profile.mostFightTaunts = Mathf.Max(profile.mostFightTaunts, fightStats.taunts);
                profile.mostFightBackrolls = Mathf.Max(profile.mostFightBackrolls, fightStats.backrolls);
                profile.mostFightOneHitDamagePercent = Mathf.Max(profile.mostFightOneHitDamagePercent, fightStats.mostHitDamage);
                profile.mostFightHeal = Mathf.Max(profile.mostFightHeal, fightStats.healed);
                profile.mostFightHitsSucceededPercent = Mathf.Max(profile.mostFightHitsSucceededPercent, fightStats.totalHitSuccess);
            }

            this.fightsWon++;

            if (gameMode == InfoController.GameMode.ONE_PLAYER_LEAGUE)
            {
                int count = 0;
                // Finds the position of opponentID in Enum.GetValues order and bumps the defeat
                // count at [current league, that position].
                foreach (GlatorianID enumID in System.Enum.GetValues(typeof(GlatorianID)))
                {
                    if (opponentID == enumID)
                    {
                        profile.fightOpponentDefeatedCount[(int)fightOpponent.league, count]++;
                    }

                    count++;
                }

                // Records a variable of the form "<id> defeated <opponentID>" through
                // InfoController.
                InfoController.get.SetVariable(string.Format("{0} defeated {1}", this.id, opponentID));

                // Called last, so the defeat count above uses the league from before any advance.
                AdvanceInLeague();
            }
            else if (gameMode == InfoController.GameMode.ONE_PLAYER_TOWER)
            {
                AdvanceInTower();
            }
        }
    }

    public void AdvanceInLeague()
    {
        // Progress happens only when the opponent just beaten is the furthest one reached; beating
        // an earlier rank again changes nothing here.
        if (fightOpponent.league == bestFightOpponent.league && fightOpponent.position == bestFightOpponent.position)
        {
            if (bestFightOpponent.position == GlatorianLeague.Position.FIRST)
            {
                if (!fightGameCompleted)
                {
                    // Completion is set only on beating FIRST in LEAGUE_FIVE. It is set before the
                    // six points are added, so the completing win still earns them, but later
                    // FIRST wins earn none.
                    fightGameCompleted = bestFightOpponent.league == GlatorianLeague.ID.LEAGUE_FIVE;

                    unusedStatPoints += 6;
                }
            }
            else if (bestFightOpponent.position == GlatorianLeague.Position.SECOND || bestFightOpponent.position == GlatorianLeague.Position.FOURTH)
            {
                // Beating SECOND or FOURTH gives 2 points; other positions give none.
                unusedStatPoints += 2;
            }

            bestFightOpponent.Advance();
            // Keeps the current opponent in step with the new best rank.
            fightOpponent.league = bestFightOpponent.league;
            fightOpponent.position = bestFightOpponent.position;
        }
    }

    public void AdvanceInTower()
    {
        if (!towerGameCompleted)
        {
            GlatorianTowers towers = InfoController.get.towers;
            // The reward is taken from towers.levelRewards at the current level, before towerLevel
            // moves on.
            GlatorianTowerLevelReward reward = towers.levelRewards[towerLevel];

            unusedStatPoints += reward.statPoints;
            addedStats.damage += towers.GetDamageUpgrade(id, reward.weapon);
            lastLevelReward = reward;

            // On the tower's last level the game is marked completed and towerLevel stays where it
            // is; otherwise it moves to the next level.
            if (towerLevel == towers.GetTower(id).levels.Length - 1)
            {
                towerGameCompleted = true;
            }
            else
            {
                towerLevel++;
            }
        }
        else
        {
            // Once the tower is completed, further wins give no reward, and lastLevelReward is
            // cleared.
            lastLevelReward = null;
        }
    }

    public void LoseFight(InfoController.GameMode gameMode)
    {
        if (gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT)
        {
            PlayerProfileController.get.currentProfile.twoPlayerGamesLost++;
        }
        else
        {
            this.fightsLost++;
            lastLevelReward = null;
        }
    }

    public void WinSpike(int myScore, int opponentScore)
    {
        PlayerProfile profile = PlayerProfileController.get.currentProfile;
        // Keeps the lowest opponent score among won spike games; a win does not clear
        // lastLevelReward.
        profile.lowestSpikeWonOpponentScore = Mathf.Min(profile.lowestSpikeWonOpponentScore, opponentScore);

        this.spikesWon++;
    }

    public void LoseSpike()
    {
        this.spikesLost++;
        lastLevelReward = null;
    }

    public void DrawSpike()
    {
        this.spikesDraw++;
        lastLevelReward = null;
    }

    public override string ToString()
    {
        return id + ": " + bestFightOpponent.ToString() + ", stats: " + stats + " (" + unusedStatPoints + " unused points)";
    }

    #region IStorable

    public string storageID { get { return GetType().ToString(); } }

    private const string FIGHT_OPPONENT_STORAGE_DIRECTORY = "fightOpponent";
    private const string BEST_FIGHT_OPPONENT_STORAGE_DIRECTORY = "bestFightOpponent";
    private const string SPIKE_OPPONENT_STORAGE_DIRECTORY = "spikeOpponent";

    public Hashtable storageData
    {
        get
        {
            // The base class's hash is extended with this class's own keys.
            Hashtable hash = base.storageData;

            // bestFightOpponent
            string oldDir = Storage.directory;
            // Each rank is saved as its own storable, with its constant appended directly to the
            // current Storage.directory. The directory is restored afterwards so later saves go
            // back to the parent location.
            Storage.directory = oldDir + BEST_FIGHT_OPPONENT_STORAGE_DIRECTORY;
            Storage.Save(this.bestFightOpponent);
            Storage.directory = oldDir + FIGHT_OPPONENT_STORAGE_DIRECTORY;
            Storage.Save(this.fightOpponent);
            Storage.directory = oldDir + SPIKE_OPPONENT_STORAGE_DIRECTORY;
            Storage.Save(this.spikeOpponent);
            Storage.directory = oldDir;

            hash["unusedStatPoints"] = this.unusedStatPoints;
            hash["fightGameCompleted"] = this.fightGameCompleted;
            hash["towerLevel"] = this.towerLevel;
            hash["towerGameCompleted"] = this.towerGameCompleted;

            hash["fightsWon"] = this.fightsWon;
            hash["fightsLost"] = this.fightsLost;

            hash["spikesWon"] = this.spikesWon;
            hash["spikesLost"] = this.spikesLost;
            hash["spikesDraw"] = this.spikesDraw;

            return hash;
        }
        set
        {
            // Base data loads first, then the ranks are loaded from the same subdirectories the
            // getter wrote to.
            base.storageData = value;

            // bestFightOpponent
            string oldDir = Storage.directory;
            Storage.directory = oldDir + BEST_FIGHT_OPPONENT_STORAGE_DIRECTORY;
            Storage.Load(this.bestFightOpponent);
            Storage.directory = oldDir + FIGHT_OPPONENT_STORAGE_DIRECTORY;
            Storage.Load(this.fightOpponent);
            Storage.directory = oldDir + SPIKE_OPPONENT_STORAGE_DIRECTORY;
            Storage.Load(this.spikeOpponent);
            Storage.directory = oldDir;

            // These casts need every key to be present. spikesDraw alone is optional, and the
            // current value is kept when it is absent.
            this.unusedStatPoints = (int)value["unusedStatPoints"];
            this.fightGameCompleted = (bool)value["fightGameCompleted"];
            this.towerLevel = (int)value["towerLevel"];
            this.towerGameCompleted = (bool)value["towerGameCompleted"];

            this.fightsWon = (int)value["fightsWon"];
            this.fightsLost = (int)value["fightsLost"];

            this.spikesWon = (int)value["spikesWon"];
            this.spikesLost = (int)value["spikesLost"];

            if (value.ContainsKey("spikesDraw"))
            {
                this.spikesDraw = (int)value["spikesDraw"];
            }
        }
    }
    public Hashtable storageDataDefaults
    {
        get
        {
            return base.storageDataDefaults;
        }
    }

    #endregion
}
