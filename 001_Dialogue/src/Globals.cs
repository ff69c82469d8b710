/*
 * Holds shared values: mouse scroll speed, web player screen size, physics layer indices used
 * across the game, and the names of the fight arena scenes.
 */
using UnityEngine;

/// <summary>
/// Custom global variables and constants.
/// </summary>
public static class Globals{
	
	/*
	 * Constants
	 */
	
	public const float mouseScrollSpeed = 100f;
	public const float webPlayerScreenWidth = 750f;
	public const float webPlayerScreenHeight = 500f;
	
	/*
	 * Static properties - layer ids
	 */
	
	public static int IgnoreRaycastLayer = 2;
	public static int ObstacleLayer = 8;
	public static int AgentLayer = 9;
	public static int PlayerLayer = 10;
	public static int TriggerBoxLayer = 11;
	public static int ArenaWallLayer = 12;
	public static int GroundLayer = 13;
	public static int SpikeGoalLayer = 14;
	public static int ArenaWallAILayer = 17;

	/// <summary>
	/// Built from the Scene enum member names via ToString, so renaming a member changes the stored
	/// string.
	/// </summary>
	public static readonly string[] fightArenaScenes = {
		Scene.FightArena.ToString(),
		Scene.Vulcanus.ToString(),
		Scene.FightArenaNight.ToString(),
		Scene.Caves.ToString()
	};
}
