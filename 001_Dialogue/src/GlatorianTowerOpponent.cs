using System;
using UnityEngine;

/// <summary>
/// Defines a glatorian in a tower and which arena that glatorian have
/// </summary>
[Serializable]
public class GlatorianTowerOpponent: GlatorianInfo {
    /// <summary>The arena that this glatorian have</summary>
    public Arena arena;

    /// <summary>
    /// Gets the scene of the arena for this glatorian
    /// </summary>
    public Scene scene
    {
        get {
            return GetArenaScene(arena);
        } // get
    } // scene



    /// <summary>
    /// All the different arenas for the tower
    /// </summary>
    public enum Arena
    {
        RANDOM = 0,

        FightArena = 1,
        Vulcanus = 2,
        FightArenaNight = 3,
        Caves = 4,
    } // Arenas



    /// <summary>
    /// Gets a scene from an arena
    /// </summary>
    /// <param name="arena">The arena to find scene</param>
    /// <returns>The scene from the given arena</returns>
    public static Scene GetArenaScene(Arena arena)
    {
        switch (arena)
        {
            case Arena.FightArena:
                return Scene.FightArena;
            case Arena.Vulcanus:
                return Scene.Vulcanus;
            case Arena.FightArenaNight:
                return Scene.FightArenaNight;
            case Arena.Caves:
                return Scene.Caves;
            case Arena.RANDOM:
                Arena[] values  = (Arena[]) Enum.GetValues(typeof(Arena));
                return GetArenaScene((Arena) UnityEngine.Random.Range(1, values.Length));
            default:
                Debug.Log("Unsupported Arena value: " + arena);
                return GetArenaScene(Arena.RANDOM);
        } // switch
    } // GetArenaScene
} // GlatorianTowerOpponent
