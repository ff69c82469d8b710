/*
 * Runs a randomised fight opponent for the second fighter in a Unity scene. A coroutine waits
 * until the fight controller and both fighters exist, and then per-frame updates start. Each
 * frame, UpdateAI reads the distance band and the enemy's current attack, and the Decide methods
 * pick a new AIState. The chosen state is then turned into FightController calls. The Decide
 * methods share the state, lastState and wanderTimeLeft fields, and all of their random choices go
 * through Dice using the probabilities stored in GlatorianFightAIBehaviour.
 */
using UnityEngine;
using System.Collections;

public class GlatorianFightAI : MonoBehaviour
{
	public bool enableAI;
	/// <summary>
	/// Stays false until Init has found both fighters and loaded the behaviour, so Update and OnGUI
	/// never touch null references before then.
	/// </summary>
	private bool initialized;
	
	enum AttackType
	{
		LIGHT, HEAVY, KICK, THORNAX, NONE
	}
	enum AttackDistance
	{
		LIGHT, HEAVY, KICK, DEADZONE, THORNAX
	}
	enum AIState
	{
		DEFEND_PARRY, DEFEND_DODGE, FIRE_THORNAX, FIRE_THORNAX_BACKFLIP, WANDER_FORWARD, WANDER_BACKWARD, SIDESTEP_IN, SIDESTEP_OUT, 
		LIGHT_ATTACK, HEAVY_ATTACK, KICK, MOVE_TO_LIGHT, MOVE_TO_MELEE, MOVE_TO_RANGED, TAUNT, HEAL, IDLE
	}
	
	private Glatorian me;
	private Glatorian enemy;
	
	private GlatorianFightAIBehaviour aiBehaviour;
	
	private AIState state = AIState.IDLE;
	private AIState lastState;
	/// <summary>
	/// States in this list fire their action only on the frame they are entered. Every other state
	/// re-issues its action each frame it persists.
	/// </summary>
	private AIState[] oneShotStates = {AIState.DEFEND_PARRY, AIState.DEFEND_DODGE, AIState.FIRE_THORNAX, AIState.FIRE_THORNAX_BACKFLIP, AIState.IDLE};
	
	/// <summary>
	/// Seconds left in a wander or sidestep. It only counts down while the enemy is not attacking,
	/// and at zero the next frame calls DecideAttack.
	/// </summary>
	private float wanderTimeLeft;
	private AttackType enemyAttack;
	
	void Start()
	{
		initialized = false;
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		// Polls once per frame until the controller and both players exist. This AI drives player2
		// and treats player1 as the enemy; the assignments inside the condition store them as a
		// side effect.
		while(FightController.get == null || (me = FightController.get.player2) == null || (enemy = FightController.get.player1) == null)
			yield return 0;
		aiBehaviour = InfoController.get.GetGlatorianBaseInfo((GlatorianID)me.templateID).fightAI;
		initialized = true;
		// Read after initialized is set, so the shared player2IsAI flag decides whether this
		// fighter starts under AI control.
		enableAI = InfoController.get.player2IsAI;
	}
	
	void Update()
	{
		if(FightController.get && FightController.get.playing)
		{
			if(enableAI)
			{
				if(initialized)
				{
					// While a fight is playing, enableAI is copied into the shared flag every
					// frame, so toggling it in the inspector hands control to or from the AI.
					InfoController.get.player2IsAI = true;
					UpdateAI();
				}
			}
			else
				InfoController.get.player2IsAI = false;
		}
	}
	
	void OnGUI()
	{
		// Editor-only overlay showing the tuning sliders and the current decision variables.
		if(Application.isEditor && enableAI && initialized)
		{
			aiBehaviour.DrawGUI();
			Rect r = new Rect(0, 420, 500, 500);
			GUI.Label(r, "me "+me.state+"\nstate "+state+"\nlast "+lastState+
				"\nenemy state "+enemy.state+"\nenemy attack "+enemyAttack);
		}
	}
	
	void UpdateAI()
	{
		// The vector points from this fighter toward the enemy. GetEnemyAttack uses its direction
		// to aim the projectile scan.
		Vector3 glatorian_vector = enemy.position - me.position;
		float distance = FightController.get.distanceBetweenGlatorians;
		AttackDistance type = GetAttackDistance(distance);
		enemyAttack = GetEnemyAttack(distance, glatorian_vector);
		switch(enemyAttack)
		{
			case AttackType.HEAVY:
				// Dice(defenseStyle) true means an aggressive answer to a heavy attack. With a
				// charged thornax, a further Dice(meleeOrRanged) false backflips away instead of
				// countering.
				if(Dice(aiBehaviour.defenseStyle))
				{
					if(me.isThornaxFullyCharged && !Dice(aiBehaviour.meleeOrRanged))
					{
						state = AIState.FIRE_THORNAX_BACKFLIP;
						DebugLog(state);
					}
					else
						DecideAggressiveDefense(type);
				}
				else
					DecidePassiveNoBlockDefense();
				break;
			case AttackType.THORNAX:
				DecideThornaxDefense(type);
				break;
			case AttackType.KICK:
			case AttackType.LIGHT:
				DecidePassiveDefense();
				break;
			case AttackType.NONE:
				// While wandering or sidestepping, the fighter keeps that state until the timer
				// runs out. For example, a timer of 1 at 60 fps lasts about 60 frames.
				if(state == AIState.WANDER_FORWARD || state == AIState.WANDER_BACKWARD || state == AIState.SIDESTEP_IN || state == AIState.SIDESTEP_OUT)
				{
					if(wanderTimeLeft <= 0)
						DecideAttack(type);
					else
						wanderTimeLeft -= Time.deltaTime;
				}
				else
				{
					// If Dice fails, wander or annoy. Half of those cases wander for 1 second; in
					// the thornax band the fighter only wanders forward.
					if(!Dice(aiBehaviour.attackOrWander))
					{
						if(Dice(0.5f))
						{
							wanderTimeLeft = 1;
							switch(type)
							{
								case AttackDistance.LIGHT:
								case AttackDistance.HEAVY:
								case AttackDistance.DEADZONE:
								case AttackDistance.KICK:
									if(Dice(0.5f))
									{
										state = AIState.WANDER_FORWARD;
										DebugLog(AIState.WANDER_FORWARD);
									}
									else
									{
										state = AIState.WANDER_BACKWARD;
										DebugLog(AIState.WANDER_BACKWARD);
									}
									break;
								case AttackDistance.THORNAX:
									state = AIState.WANDER_FORWARD;
									DebugLog(AIState.WANDER_FORWARD);
									break;
							}
						}
						else
							DecideAnnoyance();
					}
					else
						DecideAttack(type);
				}
				break;
		}
		
		// fix funky stuff
		if(state != AIState.DEFEND_PARRY)
			FightController.get.StopParry(me);
		if(state != AIState.HEAL)
			FightController.get.StopHeal(me);
		
		// perform moves
		if(lastState != state || System.Array.IndexOf(oneShotStates, state) == -1)
		{
			switch(state)
			{
				case AIState.DEFEND_PARRY:
					if(!me.isParrying)
						FightController.get.StartParry(me);
					break;
				case AIState.DEFEND_DODGE:
					if(!me.isDodging)
						FightController.get.Dodge(me);
					break;
				case AIState.SIDESTEP_IN:
					FightController.get.MoveIn(me);
					break;
				case AIState.SIDESTEP_OUT:
					FightController.get.MoveOut(me);
					break;
				case AIState.FIRE_THORNAX:
					FightController.get.ThornaxAttack(me);
					break;
				case AIState.FIRE_THORNAX_BACKFLIP:
					FightController.get.Backroll(me);
					break;
				case AIState.WANDER_FORWARD:
					FightController.get.MoveForward(me);
					break;
				case AIState.WANDER_BACKWARD:
					MoveBackwardOrSomethingHACKHACKHACK();
					break;
				case AIState.LIGHT_ATTACK:
					FightController.get.LightAttack(me);
					break;
				case AIState.HEAVY_ATTACK:
					FightController.get.HeavyAttack(me);
					break;
				case AIState.KICK:
					FightController.get.KickAttack(me);
					break;
				case AIState.MOVE_TO_LIGHT:
					FightController.get.MoveForward(me);
					break;
				case AIState.MOVE_TO_MELEE:
					FightController.get.MoveForward(me);
					break;
				case AIState.MOVE_TO_RANGED:
					MoveBackwardOrSomethingHACKHACKHACK();
					break;
				case AIState.TAUNT:
					FightController.get.Taunt(me);
					break;
				case AIState.HEAL:
					if(!me.isHealing)
						FightController.get.StartHeal(me);
					break;
			}
		}
		// Recorded after the action, so a state rewritten by MoveBackwardOrSomethingHACKHACKHACK
		// is the one compared next frame.
		lastState = state;
	}
	
	/// <summary>
	/// Counters a heavy attack. In the LIGHT band it strikes back with a light attack, and in HEAVY
	/// it falls back to the no-block defense. Any other band logs a warning and leaves the state
	/// unchanged. Nothing happens while already parrying, dodging or retreating.
	/// </summary>
	void DecideAggressiveDefense(AttackDistance distance)
	{
		if(!me.isParrying && !me.isDodging && state != AIState.WANDER_BACKWARD)
		{
			switch(distance)
			{
				case AttackDistance.LIGHT:
					state = AIState.LIGHT_ATTACK;
					DebugLog(state + " (defense)");
					break;
				case AttackDistance.HEAVY:
					DecidePassiveNoBlockDefense();
					break;
				default:
					PrintError();
					break;
			}
		}
	}
	
	/// <summary>
	/// Answers light attacks and kicks. A Dice(stayOrChicken) failure retreats for 0.5 s; otherwise
	/// the fighter parries or dodges.
	/// </summary>
	void DecidePassiveDefense()
	{
		if(!me.isParrying && !me.isDodging && state != AIState.WANDER_BACKWARD)
		{
			if(!Dice(aiBehaviour.stayOrChicken))
			{
				wanderTimeLeft = 0.5f;
				state = AIState.WANDER_BACKWARD;
				DebugLog(state + " (defense)");
			}
			else
				DecideParryOrDodge();
		}
	}
	
	/// <summary>
	/// Below NORMAL difficulty this behaves like DecidePassiveDefense. At NORMAL or above, a heavy
	/// attack is never parried: the fighter only retreats or dodges.
	/// </summary>
	void DecidePassiveNoBlockDefense()
	{
		if(InfoController.get.fightDifficulty < InfoController.Difficulty.NORMAL)
			DecidePassiveDefense();
		else if(!me.isParrying && !me.isDodging && state != AIState.WANDER_BACKWARD)
		{
			if(!Dice(aiBehaviour.stayOrChicken))
			{
				wanderTimeLeft = 0.5f;
				state = AIState.WANDER_BACKWARD;
				DebugLog(state + " (defense)");
			}
			else
			{
				state = AIState.DEFEND_DODGE;
				DebugLog(state + " (defense)");
			}
		}
	}
	
	/// <summary>
	/// The distance is not used; a thornax is always met with a parry or a dodge unless one is
	/// already under way.
	/// </summary>
	void DecideThornaxDefense(AttackDistance distance)
	{
		if(!me.isParrying && !me.isDodging)
			DecideParryOrDodge();
	}
	
	void DecideParryOrDodge()
	{
		if(Dice(aiBehaviour.parryOrDodge))
		{
			state = AIState.DEFEND_PARRY;
			DebugLog(state + " (defense)");
		}
		else
		{
			state = AIState.DEFEND_DODGE;
			DebugLog(state + " (defense)");
		}
	}
	
	void DecideAttack(AttackDistance distance)
	{
		// Healing is considered only when the health ratio is under healThreshold and the
		// sub-health meter is below 0.99 of a tab. It is used only in the DEADZONE and THORNAX
		// bands.
		bool heal = me.health/me.maxHealth < aiBehaviour.healThreshold && me.subHealth/me.healthPerTab < 0.99f;
		switch(distance)
		{
			case AttackDistance.LIGHT:
				if(!me.isAttacking)
				{
					if(!me.isThornaxFullyCharged)
						DecideLightAttack();
					else
					{
						if(!Dice(aiBehaviour.meleeOrRanged))
						{
							state = AIState.FIRE_THORNAX_BACKFLIP;
							DebugLog(state);
						}
						else
							DecideLightAttack();
					}
				}
				break;
			case AttackDistance.HEAVY:
				// The MOVE_TO_LIGHT check keeps an approach going until the fighter reaches the
				// light band, rather than re-rolling each frame.
				if(state != AIState.MOVE_TO_LIGHT && !me.isAttacking)
				{
					if(!me.isThornaxFullyCharged)
						DecideHeavyAttack();
					else
					{
						if(!Dice(aiBehaviour.meleeOrRanged))
						{
							state = AIState.FIRE_THORNAX_BACKFLIP;
							DebugLog(state);
						}
						else
							DecideHeavyAttack();
					}
				}
				break;
			case AttackDistance.KICK:
				if(state != AIState.MOVE_TO_LIGHT && !me.isAttacking)
				{
					if(Dice(aiBehaviour.kickOrStrike))
					{
						state = AIState.KICK;
						DebugLog(state);
					}
					else
					{
						state = AIState.MOVE_TO_LIGHT;
						DebugLog(state);
					}
				}
				break;
			case AttackDistance.DEADZONE:
				if(heal)
				{
					state = AIState.HEAL;
					DebugLog(state);
				}
				else if(state != AIState.MOVE_TO_MELEE && state != AIState.MOVE_TO_RANGED)
				{
					if(Dice(aiBehaviour.meleeOrRanged))
					{
						state = AIState.MOVE_TO_MELEE;
						DebugLog(state);
					}
					else
					{
						state = AIState.MOVE_TO_RANGED;
						DebugLog(state);
					}
				}
				break;
			case AttackDistance.THORNAX:
                if(heal)
				{
					state = AIState.HEAL;
					DebugLog(state);
				}
				else if(state != AIState.MOVE_TO_MELEE)
				{
					// A Dice(meleeOrRanged) failure prefers ranged: it fires if the thornax is
					// charged, and otherwise sidesteps or taunts.
					if(!Dice(aiBehaviour.meleeOrRanged))
					{
						if(me.isThornaxFullyCharged)
						{
							state = AIState.FIRE_THORNAX;
							DebugLog(state);
						}
						else
							DecideAnnoyance();
					}
					else
					{
						state = AIState.MOVE_TO_MELEE;
						DebugLog(state);
					}
				}
				break;
		}
	}

	void DecideLightAttack()
	{
		if(Dice(aiBehaviour.kickOrStrike))
		{
			state = AIState.KICK;
			DebugLog(state);
		}
		else
		{
			if(Dice(aiBehaviour.lightOrHeavy))
			{
				state = AIState.LIGHT_ATTACK;
				DebugLog(state);
			}
			else
			{
				state = AIState.HEAVY_ATTACK;
				DebugLog(state);
			}
		}
	}
	
	/// <summary>
	/// Same as DecideLightAttack, except that the light-attack choice becomes MOVE_TO_LIGHT,
	/// closing in before striking.
	/// </summary>
	void DecideHeavyAttack()
	{
		if(Dice(aiBehaviour.kickOrStrike))
		{
			state = AIState.KICK;
			DebugLog(state);
		}
		else
		{
			if(Dice(aiBehaviour.lightOrHeavy))
			{
				state = AIState.MOVE_TO_LIGHT;
				DebugLog(state);
			}
			else
			{
				state = AIState.HEAVY_ATTACK;
				DebugLog(state);
			}
		}
	}
	
	void DecideAnnoyance()
	{
		// Half the time the fighter sidesteps for a random 0.5 to 2 seconds, in or out with equal
		// chance; otherwise it taunts.
		if(!Dice(0.5f))
		{
			wanderTimeLeft = UnityEngine.Random.Range(0.5f, 2f); 
			if(Dice(0.5f))
			{
				state = AIState.SIDESTEP_IN;
				DebugLog(state);
			}
			else
			{
				state = AIState.SIDESTEP_OUT;
				DebugLog(state);
			}
		}
		else
		{
			state = AIState.TAUNT;
			DebugLog(state);
		}
	}

	/// <summary>
	/// Returns true when a uniform value in [0, 1] exceeds the chance. A chance of 0.25 gives true
	/// about 75% of the time; 0 almost always gives true, and 1 never does.
	/// </summary>
	bool Dice(float chance_for_false)
	{
		return UnityEngine.Random.value > chance_for_false;
	}
	
	/// <summary>
	/// Returns only three bands: LIGHT inside maxAttackDistance, DEADZONE up to
	/// minDistanceToLaunchThornax, and THORNAX beyond that.
	/// </summary>
	AttackDistance GetAttackDistance(float distance)
	{
		FightController fc = FightController.get;
		if(distance < fc.maxAttackDistance)
			return AttackDistance.LIGHT;
		if(distance < fc.minDistanceToLaunchThornax)
			return AttackDistance.DEADZONE;
		return AttackDistance.THORNAX;
	}
	
	AttackType GetEnemyAttack(float distance, Vector3 forward)
	{
		// Within melee reach, the enemy's current animation state is taken as the incoming attack.
		if(distance <= FightController.get.maxAttackDistance)
		{
			if(enemy.state == Glatorian.State.LIGHT_ATTACK)
				return AttackType.LIGHT;
			if(enemy.state == Glatorian.State.HEAVY_ATTACK)
				return AttackType.HEAVY;
			if(enemy.state == Glatorian.State.KICK_ATTACK)
				return AttackType.KICK;
		}
		else
		{
			// Say maxAttackDistance is 3, so pos_diff is 8. From 3 to 8, an enemy in the thornax
			// state counts as a thornax attack. Beyond 8, a sphere of radius 8 centred 8 units
			// toward the enemy is scanned for projectiles.
			float pos_diff = 5 + FightController.get.maxAttackDistance;
			if(distance <= pos_diff)
			{
				if(enemy.state == Glatorian.State.THORNAX_ATTACK)
					return AttackType.THORNAX;
			}
			else
			{
				// scan for thornax proj
				Collider[] cols = Physics.OverlapSphere(me.position + pos_diff * forward.normalized, pos_diff);
				foreach(Collider c in cols)
				{
					FightThornax f = c.GetComponent(typeof(FightThornax)) as FightThornax;
					// A projectile counts only if this fighter did not shoot it and its rigidbody
					// is kinematic.
					if(f != null && f.shooter != me && f.rigidbody.isKinematic)
						return AttackType.THORNAX;
				}
			}
		}
		return AttackType.NONE;
	}

	/// <summary>
	/// Backs away when the controller allows it. Otherwise it swaps the state to its forward
	/// counterpart and moves forward, so the next frame keeps advancing.
	/// </summary>
	void MoveBackwardOrSomethingHACKHACKHACK()
	{
		if(FightController.get.CanMoveBackward(me))
			FightController.get.MoveBackward(me);
		else
		{
			switch(state)
			{
				case AIState.WANDER_BACKWARD:
					state = AIState.WANDER_FORWARD;
					break;
				case AIState.MOVE_TO_RANGED:
					state = AIState.MOVE_TO_MELEE;
					break;
			}
			FightController.get.MoveForward(me);
		}
	}

	void PrintError()
	{
		Debug.LogWarning("************ ERROR: AI DEAD END (tell Alex) ************");
	}
	
	void DebugLog(object o)
	{
	}
}

/// <summary>
/// Tuning values in the range 0 to 1, each passed to Dice as chance_for_false. A value near 0
/// almost always picks the option named first in DrawGUI, and 1 always picks the second.
/// healThreshold is instead a health fraction.
/// </summary>
[System.Serializable]
public class GlatorianFightAIBehaviour
{
	public float attackOrWander;
	public float lightOrHeavy;
	public float healThreshold;
	
	public float kickOrStrike = 0.5f;
	public float meleeOrRanged = 0.5f;
	public float defenseStyle = 0.5f;
	public float stayOrChicken = 0.5f;
	public float parryOrDodge = 0.5f;

	public void DrawGUI()
	{
		// The panel is placed 85 pixels below the top of the camera's screen rect.
		Rect r = CameraController.get.screenRect;
		Rect rect = new Rect(r.x, r.y + 85, 350f, 300);
		GUILayout.BeginArea(rect);
		DrawProperty(ref attackOrWander, "Attack or wander", "Attack", "Wander");
		DrawProperty(ref lightOrHeavy, "Light or heavy attack", "Light", "Heavy");
		DrawProperty(ref kickOrStrike, "Kick or strike", "Kick", "Strike");
		DrawProperty(ref meleeOrRanged, "Melee or ranged attack", "Melee", "Ranged");
		DrawProperty(ref defenseStyle, "Defense style", "Aggr.", "Def.");
		DrawProperty(ref stayOrChicken, "Stay or run away", "Stay", "Chicken");
		DrawProperty(ref parryOrDodge, "Parry or dodge", "Parry", "Dodge");
		DrawProperty(ref healThreshold, "Heal when health is");
		GUILayout.EndArea();
	}
	
	private void DrawProperty(ref float value, string label)
	{
		DrawProperty(ref value, label, "Low", "High");
	}
	
	private void DrawProperty(ref float value, string label, string minText, string maxText)
	{
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.alignment = TextAnchor.MiddleRight;
		GUILayout.BeginHorizontal();
		GUILayout.Label(label+":");
		GUILayout.FlexibleSpace();
		GUILayout.Label(minText, style, GUILayout.Width(50));
		GUILayout.BeginVertical();
		// The slider is padded down 9 pixels inside its vertical group, and the negative space
		// afterwards removes that padding again.
		GUILayout.Space(9f);
		value = GUILayout.HorizontalSlider(value, 0, 1f, GUILayout.Width(100));
		// Snaps the value to sevenths of the range in steps of 1/6. For example, 0.4 becomes 6 ×
		// 0.4 = 2.4, which rounds to 2, giving 0.333.
		value = Mathf.Round(6*value)/6;
		GUILayout.Space(-9f);
		GUILayout.EndVertical();
		GUILayout.Label(maxText, GUILayout.Width(50));
		GUILayout.EndHorizontal();
	}
}
