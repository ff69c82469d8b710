/*
 * Holds a character's serialized movement settings: per-type speeds, walk and run animation names,
 * a color, and combat timing values. The two indexers map a MovementType to the matching field.
 * Types they don't handle log an error and return a fallback instead of throwing.
 */
using UnityEngine;

[System.Serializable]
public class MovementInformation
{
	public MovementSpeed speed = new MovementSpeed();
	public MovementAnimation animation = new MovementAnimation();
	public Color color = Color.white;

	public float combatDodgeLeftStartDelay;
	public float combatDodgeLeftEndDelay;
	public float combatDodgeRightStartDelay;
	public float combatDodgeRightEndDelay;

	public float combatBackrollStartDelay;
	public float combatBackrollEndDelay;
	public float combatBackrollThornaxTime;

	public float combatKickStartDelay;
	public float combatKickEndDelay;
	public float combatKickImpactStartDelay;
	public float combatKickImpactEndDelay;
}

[System.Serializable]
public class MovementSpeed
{
	public float normal = 1.5f;
	public float fast = 4.5f;

	public float combatNormal = 1.5f;
	public float combatBackwards = 1.5f;
	public float combatSidestep = 1.5f;
	public float combatDodge = 1.5f;
	public float combatBackroll = 1.5f;
	public float combatKick = 1.5f;

	public MovementSpeed()
	{
	}

	/// <summary>
	/// Sets only the two basic speeds; all combat speeds keep their 1.5 default.
	/// </summary>
	public MovementSpeed(float normal, float fast)
	{
		this.normal = normal;
		this.fast = fast;
	}
	
	/// <summary>
	/// Maps each of the eight handled types to its speed, for example COMBAT_KICK gives combatKick.
	/// </summary>
	public float this[MovementType type]
	{
		get
		{
			switch (type)
			{
			case MovementType.NORMAL:
				return normal;
			case MovementType.FAST:
				return fast;
			case MovementType.COMBAT_NORMAL:
				return combatNormal;
			case MovementType.COMBAT_BACKWARDS:
				return combatBackwards;
			case MovementType.COMBAT_SIDESTEP:
				return combatSidestep;
			case MovementType.COMBAT_DODGE:
				return combatDodge;
			case MovementType.COMBAT_BACKROLL:
				return combatBackroll;
			case MovementType.COMBAT_KICK:
				return combatKick;
			}
			Debug.LogError("MovementType: " + type + " not found");
			// Any other type gives a speed of 0.
			return 0;
		}
	}
}

[System.Serializable]
public class MovementAnimation
{
	public string normal = "MoveNormal";
	public string fast = "MoveFast";

	public MovementAnimation()
	{
	}

	public MovementAnimation(string normal, string fast)
	{
		this.normal = normal;
		this.fast = fast;
	}
	
	/// <summary>
	/// Only NORMAL and FAST are mapped, so every combat type reaches the error branch.
	/// </summary>
	public string this[MovementType type]
	{
		get
		{
			switch (type)
			{
			case MovementType.NORMAL:
				return normal;
			case MovementType.FAST:
				return fast;
			}
			Debug.LogError("MovementType: " + type + " not found");
			// The fallback is the literal default, not the current value of normal.
			return "MoveNormal";
		}
	}
}
