using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds the information of a tower for a glatorian: Contains all the levels and challenges in a tower
/// </summary>
[Serializable]
public class GlatorianTower {
    /// <summary>The glatorian ID that belongs to this tower</summary>
    public GlatorianID glatorian = GlatorianID.Skrall;

    /// <summary>All the challenges in the tower</summary>
    public GlatorianTowerOpponent[] levels = new GlatorianTowerOpponent[11];
} // GlatorianTower



/// <summary>
/// Defines the class that tells the game what rewards the player will get after reaching
/// each tower level
/// </summary>
[Serializable]
public class GlatorianTowerLevelReward {
    /// <summary>Number of stats to add after reaching this level</summary>
    public int statPoints = 0;

    /// <summary>Move that the player will unlock after reaching this level</summary>
    public Move move = Move.NONE;

    /// <summary>Weapon upgrade that the player will unlock after reaching this level</summary>
    public Weapon weapon = Weapon.NONE;

    /// <summary>Agori that the player will unlock after reaching this level</summary>
    public Agori agori = Agori.NONE;

    /// <summary>Movie that player will unlock after reaching this level</summary>
    public Movie movie = Movie.NONE;

    /// <summary>Different movies for a glatorian</summary>
    public enum Movie {
        NONE = 0,
        SHOW_MOVIE = 1
    } // Movie

    /// <summary>Different weapon upgrades for a glatorian</summary>
    public enum Weapon {
        NONE = 0,
        UPGRADE_1 = 1,
        UPGRADE_2 = 2,
    } // Weapon

    /// <summary>Different agoris for a glatorian</summary>
    public enum Agori {
        NONE = 0,
        SHOW_AGORI = 1
    } // Agori

    /// <summary>Different moves for a glatorian</summary>
    public enum Move {
        NONE = 0,
        KICK = 1,
        BACKROLL = 2
    } // Move
} // GlatorianTowerLevelReward



/// <summary>
/// Defines the class that tells the game what weapon upgrades a specific glatorian can get
/// <para>This class need to in the list of upgrades</para>
/// </summary>
[Serializable]
public class GlatorianTowerWeaponUpgrades {
    /// <summary>Glatorian id of this weapon upgrades</summary>
    public GlatorianID glatorian = GlatorianID.Skrall;

    /// <summary>Damages that are included in upgrade one</summary>
    public GlatorianDamageUpgrades upgrade1 = new GlatorianDamageUpgrades();

    /// <summary>Damages that are included in upgrade two</summary>
    public GlatorianDamageUpgrades upgrade2 = new GlatorianDamageUpgrades();

    /// <summary>The upgrade one movie name to play when upgrading</summary>
    public string movieName = "";
} // GlatorianTowerWeaponUpgrades




/// <summary>
/// Defines all the towers and the relevant data.
/// Also holds references to the level reward and weapon upgrade lists
/// </summary>
[Serializable]
public class GlatorianTowers {
    /// <summary>All the towers for all the glatorians (A Tower instance each)</summary>
    public GlatorianTower[] towers = new GlatorianTower[12];

    /// <summary>List of rewards for all levels that are always applicable</summary>
    public GlatorianTowerLevelReward[] levelRewards = new GlatorianTowerLevelReward[11];

    /// <summary>Collection of weapon upgrades for all glatorians</summary>
    public GlatorianTowerWeaponUpgrades[] weaponUpgrades = new GlatorianTowerWeaponUpgrades[12];

    /// <summary>
    /// Gets the fight tower specified by the given ID
    /// </summary>
    /// <param name="id">ID to specify which tower to return</param>
    /// <returns>The specified tower</returns>
    public GlatorianTower GetTower(GlatorianID id)
    {
        // Was any towers set up?
        if (towers.Length > 0)
        {

            // Go through towers and search for the requested tower
            foreach (GlatorianTower tower in towers)
            {

                // Does the IDs match
                if (tower.glatorian == id)
                {

                    // Return the requested tower
                    return tower;
                } // if
            } // foreach

            // We didn't find it - return the fist tower :)
            Debug.Log("Unable to find the tower for glatorian ID " + id, InfoController.get.gameObject);

            return towers[0];
        } // if
        else
        {

            // No towers set up
            Debug.LogWarning("Unable to find the tower for glatorian ID " + id + " because the no towers have been set up",
                InfoController.get.gameObject);
            return null;
        } // else
    } // GetTower

    /// <summary>
    /// Gets a specific damage upgrade for the given glatorian and the given weapon
    /// <para>The weapon is of the enumeration type: GlatorianTowerLevelReward.Weapon</para>
    /// </summary>
    /// <param name="id">The Glatorian id to specify whom</param>
    /// <param name="weapon">The weapon that the glatorian has</param>
    /// <returns>The weapons damage upgrade</returns>
    public GlatorianDamageUpgrades GetDamageUpgrade(GlatorianID id, GlatorianTowerLevelReward.Weapon weapon)
    {
        // Were the upgrades set up?
        if (weaponUpgrades.Length > 0)
        {
            
            // Go through the list if upgrades
            foreach (GlatorianTowerWeaponUpgrades upgradeList in weaponUpgrades)
            {

                // Is this upgrade set up for the given glatorian?
                if (upgradeList.glatorian == id)
                {

                    // Switch on the type of weapon
                    switch (weapon)
                    {

                            // Return the requested upgrade
                        case GlatorianTowerLevelReward.Weapon.UPGRADE_1:
                            return upgradeList.upgrade1;
                        case GlatorianTowerLevelReward.Weapon.UPGRADE_2:
                            return upgradeList.upgrade2;
                        case GlatorianTowerLevelReward.Weapon.NONE:
                            return new GlatorianDamageUpgrades();

                            // We have a no handle case - return and empty upgrade
                        default:
                            Debug.Log("Unsupported weapon upgrade: " + weapon,
                                InfoController.get.gameObject);

                            // Return an empty list - NOTE No weapon can be in the list
                            return new GlatorianDamageUpgrades();
                    } // switch
                } // if
            } // foreach

            // Incase no weapons have been set up for this weapon
            Debug.Log("Unable to get weapon upgrades for " + id +
                " because no upgrades have been specified for that glatorian", InfoController.get.gameObject);
        } // if
        else
        {

            // No weapon upgrades have been set up...
            Debug.Log("Unable to get weapon upgrades because the list is empty", InfoController.get.gameObject);
        } // else

        // Return an empty upgrade
        return new GlatorianDamageUpgrades();
    } // GetDamageUpgrade

    /// <summary>
    /// Determines whether a given move can be used or not based on the players level
    /// </summary>
    /// <param name="towerLevel">Level that you are in the tower</param>
    /// <param name="move">The move that is checked if it is available</param>
    /// <returns>If the move is available for the player</returns>
    public bool IsMoveAvailable(int towerLevel, GlatorianTowerLevelReward.Move move) {

        // Is the level reasonabled
        if (towerLevel >= 0 && towerLevel < this.levelRewards.Length) {

            // Go through the levels that the player have reached
            for (int index = 0; index <= towerLevel; ++index) 
            {

                // Is the move for this level of interest?
                if (this.levelRewards[index].move == move) 
                {

                    // Yeah the move can be used
                    return true;
                } // if
            } // for
        } // if

        // Nope the move has not been unlocked yes
        return false;
    } // IsMoveAvailable
} // GlatorianTowers
