/*
 * A fighter in a one-on-one combat scene, driven by a State value and Unity coroutines. Most
 * actions set the state, call StopAllCoroutines so only one action sequence runs, then start a
 * coroutine. That coroutine blends an animation, waits on clip lengths and delays, calls
 * FightController for hits or Thornax launches, and ends in Idle. Health is clamped to a maximum
 * built from InfoController bonuses and split into five tabs. Every frame Update recharges the
 * Thornax and eases the HUD values (green bar, life counter angle, colour index, blue bar) toward
 * the current health and charge.
 */
using UnityEngine;
using System.Collections;

public class Glatorian : Agent {
	private const string combatIdleAnimation = "CombatIdle";
	private const string parryInAnimation = "ParryIn";
	private const string parryIdleAnimation = "Parry";
	private const string parryOutAnimation = "ParryOut";
	private const string forwardAnimation = "CombatMoveForward";
	private const string backwardsAnimation = "WalkBackwards";
	private const string sidestepLeftAnimation = "SideStepLeft";
	private const string sidestepRightAnimation = "SideStepRight";
	private const string dodgeLeftAnimation = "DodgeLeft";
	private const string dodgeRightAnimation = "DodgeRight";
	private const string backrollWithThornaxAnimation = "BackRoll";
	private const string lightAttackAnimation = "LightAttack";
	private const string heavyAttackAnimation = "HeavyAttack";
	private const string thornaxAttackAnimation = "ThornaxAttack";
	private const string kickAttackAnimation = "JumpKick";
	private const string lightImpactAnimation = "LightImpact";
	private const string heavyImpactAnimation = "HeavyImpact";
	private const string thornaxImpactAnimation = "ThornaxImpact";
	private const string kickImpactAnimation = "LightImpact";
	private const string winAnimation = "Victorious";
	private const string loseAnimation = "Defeated";
	private const string tauntAnimation = "Taunt";

	/// <summary>
	/// Cross-fade length passed to every BlendAnimation call in this class.
	/// </summary>
	private const float blendTime = 0.15f;

	/// <summary>
	/// Seconds from the start of each attack clip to the moment the hit or launch is sent to
	/// FightController; the rest of the clip is waited out afterwards. GetSpeedAffectedDelay shifts
	/// the light, heavy and kick values, but thornaxAttackTime is used unshifted.
	/// </summary>
	private const float lightAttackTime = 0.498f;
	private const float heavyAttackTime = 0.789f;
	private const float thornaxAttackTime = 0.583f;
	private const float kickAttackTime = 0.667f;

	/// <summary>
	/// Exactly one value at a time; the is* properties below are derived from it, and each action
	/// method overwrites it.
	/// </summary>
	public enum State {
		IDLE,
		MOVE,
		STUNNED,
		
		PARRY_IN,
		PARRY_IDLE,
		PARRY_OUT,
		
		LIGHT_ATTACK,
		HEAVY_ATTACK,
		THORNAX_ATTACK,
		KICK_ATTACK,

		DODGE_RIGHT,
		DODGE_LEFT,

		BACKROLL,

		TAUNT,

		HEALING
	}

	/// <summary>
	/// Picks a clip-name suffix via animationSpeedStrings; DEFAULT and MEDIUM both map to the empty
	/// suffix, so they play the base clips.
	/// </summary>
	public enum AnimationSpeed {
		DEFAULT,
		SLOW,
		MEDIUM,
		FAST
	}

	public AnimationSpeed animationSpeed;

	/// <summary>
	/// Indexed by (int)animationSpeed, so it must keep four entries in the enum's order.
	/// </summary>
	private string[] animationSpeedStrings = new string[] {
		"",
		"_Slow",
		"",
		"_Fast"
	};

	public FightStats fightStats = new FightStats();

	public GlatorianInfo info = new GlatorianInfo();

	/// <summary>
	/// Holds infinity until ResetHealth or the health setter stores a value clamped to maxHealth.
	/// </summary>
	private float _health = float.PositiveInfinity;
	private float _thornaxCharge = 1;

	/// <summary>
	/// HUD values start at full: five tabs, 300 degrees (60 per tab) and bar scales of 1.
	/// </summary>
	private int _healthColorIndex = 5;
	private float _lifeCounterAngle = 300;
	private float _greenBarScale = 1;
	private float _blueBarScale = 1;

	/// <summary>
	/// Zero means "not computed yet" for the lazy getter of dodgeMoveDistance.
	/// </summary>
	private float _dodgeMoveDistance = 0;
	
	private State _state;

	/// <summary>
	/// Set once the green bar has drained to zero after a tab loss, which lets it refill toward the
	/// new tab's segment.
	/// </summary>
	private bool greenBarIncreasing = false;

	/// <summary>
	/// Green bar change in scale units per second, and life counter rotation in degrees per second.
	/// </summary>
	private float greenBarSpeed = 1;
	private float liftTabSpeed = 60;

	/// <summary>
	/// Frame number of the last Move* call. Only the first move call in a frame may start a blend,
	/// so mixed inputs such as forward plus left do not each restart one.
	/// </summary>
	private int lastFrameAMoveCommandWasExecute = -1;

	public float health {
		get {
			return _health;
		}

		set {
			// Every write, including those from subHealth, is kept within 0..maxHealth.
			_health = Mathf.Clamp(value, 0, maxHealth);
		}
	}

	public float maxHealth {
		get {
			// Recomputed on every read from the shared base values and this fighter's toughness
			// and agility.
			return InfoController.get.baseHealth + InfoController.get.toughnessHealthBonus * info.stats.toughness + InfoController.get.agilityHealthBonus * info.stats.agility;
		}
	}

	public float healthPerTab {
		get {
			// One of five tabs; for example, a max of 100 gives 20 per tab.
			return maxHealth / 5;
		}
	}

	public float dodgeMoveDistance {
		get {
			// Lazy: the value is cached once it is nonzero. It uses the left-dodge clip and
			// delays; for example, a 1.0 s clip with 0.2 s and 0.1 s delays moves for 0.7 s at
			// dodge speed.
			if (_dodgeMoveDistance == 0) {
				float animationLength = animationController.GetAnimationLength(dodgeLeftAnimation);
				float movementTime = animationLength - template.movement.combatDodgeLeftStartDelay - template.movement.combatDodgeLeftEndDelay;

				_dodgeMoveDistance = template.movement.speed[MovementType.COMBAT_DODGE] * movementTime;
			}

			return _dodgeMoveDistance;
		}
	}

	public void CalcDodgeMoveDistance() {
	}

	public float subHealth {
		get {
			// Health inside the current tab. With 20 per tab, 45 gives 5. An exact multiple such
			// as 40 gives 20, a full tab, rather than 0, while a health of 0 stays 0.
			float subHealth = _health % healthPerTab;

			if (subHealth < 0.0001f && _health > 0) {
				subHealth = healthPerTab;
			}

			return subHealth;
		}

		private set {
			// Clamping keeps healing inside the current tab. From 45 (sub 5), adding 18 asks for
			// 23, is clamped to 20, and raises health by 15 to 60. The bar scale then snaps to the
			// new fraction.
			value = Mathf.Clamp(value, 0, healthPerTab);

			float difference = value - subHealth;

			health += difference;

			greenBarScale = subHealth / healthPerTab;
		}
	}

	public int healthTabs {
		get {
			// Counts tabs that hold any health: 45/20 rounds up to 3, and 0 gives 0. The epsilon
			// keeps a float just above an exact multiple from counting an extra tab.
			return Mathf.CeilToInt((_health - 0.0001f) / healthPerTab);
		}
	}

	public bool alive {
		get {
			return health > 0;
		}
	}

	public float thornaxCharge {
		get {
			return _thornaxCharge;
		}

		set {
			_thornaxCharge = Mathf.Clamp01(value);
		}
	}

	public State state {
		get {
			return _state;
		}

		private set {
			_state = value;
		}
	}

	public bool isParrying {
		get {
			return state == State.PARRY_IN || state == State.PARRY_IDLE;
		}
	}

	public bool isDodging {
		get {
			return state == State.DODGE_LEFT || state == State.DODGE_RIGHT;
		}
	}

	public bool isHealing {
		get {
			return state == State.HEALING;
		}
	}

	public bool isAttacking {
		get {
			// Only light, heavy and kick count here; a Thornax shot is reported by
			// isFiringThornax.
			return state == State.LIGHT_ATTACK || state == State.HEAVY_ATTACK || state == State.KICK_ATTACK;
		}
	}

	public bool isThornaxFullyCharged {
		get {
			return thornaxCharge >= 1;
		}
	}

	public bool isFiringThornax {
		get {
			return state == State.THORNAX_ATTACK;
		}
	}

	public bool canHit {
		get {
			// Reads only the shared FightController distance, so both fighters get the same
			// answer.
			return FightController.get.distanceBetweenGlatorians <= FightController.get.maxAttackDistance;
		}
	}
	
	public override bool inScene {
		get {
			return true;
		}
	}
	
	public void ResetHealth() {
		// Snaps the HUD values to full without easing. healthColorIndex follows on the next
		// Update, because the angle then already equals 60 × 5.
		health = maxHealth;
		thornaxCharge = 1;
		_lifeCounterAngle = 300;
		_greenBarScale = 1;
		_blueBarScale = 1;
	}

	public int healthColorIndex {
		get {
			return _healthColorIndex;
		}

		private set {
			_healthColorIndex = value;
		}
	}

	public float lifeCounterAngle {
		get {
			return _lifeCounterAngle;
		}

		private set {
			_lifeCounterAngle = value;
		}
	}

	public float greenBarScale {
		get {
			return _greenBarScale;
		}

		private set {
			_greenBarScale = value;
		}
	}

	public float blueBarScale {
		get {
			return _blueBarScale;
		}

		private set {
			_blueBarScale = value;
		}
	}

	private void UpdateVisualVariables() {
		// desiredLifeCounterAngle reduces to 60 × healthTabs, so 3 tabs give 180 degrees.
		float currentGreenBarSegment = subHealth / healthPerTab;
		float desiredLifeCounterAngle = 360 - (360 - 60 * healthTabs);
		float desiredBlueBarScale = thornaxCharge;

		// Bar above the real segment: shrink it at greenBarSpeed but not below the segment.
		if (currentGreenBarSegment < greenBarScale) {
			greenBarScale = Mathf.Clamp(greenBarScale - greenBarSpeed * Time.deltaTime, currentGreenBarSegment, healthPerTab);

			greenBarIncreasing = false;
		}

		else if (currentGreenBarSegment > greenBarScale) {
			if (greenBarIncreasing && desiredLifeCounterAngle == lifeCounterAngle) {
				greenBarScale = Mathf.Clamp(greenBarScale + greenBarSpeed * 4 * Time.deltaTime, greenBarScale, currentGreenBarSegment);

				greenBarIncreasing = greenBarScale != currentGreenBarSegment;
			} else {
				greenBarScale = Mathf.Clamp(greenBarScale - greenBarSpeed * Time.deltaTime, 0, healthPerTab);

				greenBarIncreasing = greenBarScale == 0;
			}
		}

		else if (desiredLifeCounterAngle < lifeCounterAngle) {
			greenBarIncreasing = false;

			greenBarScale -= greenBarSpeed * Time.deltaTime;
		}

		// The counter only rotates downward here, at liftTabSpeed; for example, 60 degrees take
		// one second.
		if (desiredLifeCounterAngle < lifeCounterAngle) lifeCounterAngle = Mathf.Clamp(lifeCounterAngle - liftTabSpeed * Time.deltaTime, desiredLifeCounterAngle, 360);

		// The colour changes only after the counter has finished rotating.
		if (lifeCounterAngle == desiredLifeCounterAngle) healthColorIndex = healthTabs;

		// The blue bar follows the charge directly, with no easing.
		blueBarScale = desiredBlueBarScale;
	}

	protected override void Update() {
		base.Update();

		float previousThornaxCharge = thornaxCharge;

		// Charge rises by deltaTime / baseThornaxChargeTime; with a 4 s charge time it gains 0.25
		// per second and fills from empty in 4 s.
		thornaxCharge = Mathf.Clamp01(thornaxCharge + 1 / InfoController.get.baseThornaxChargeTime * Time.deltaTime);

		// Crossing to full plays the ready effect and sound once. A charge that was exactly 0 at
		// the start of the frame hides the effect.
		if (previousThornaxCharge < 1 && thornaxCharge >= 1) {
			ShowThornaxReadyEffect(true);

			AudioController.get.PlaySound("Reload Thornax");
		} else if (previousThornaxCharge == 0) {
			ShowThornaxReadyEffect(false);
		}
		
		UpdateVisualVariables();
	}

	public void ShowThornaxReadyEffect(bool show) {
		// The mount is looked up by name on every call; if the puppet lacks it, nothing happens.
		Transform spikeBallMount = Utilities.FindTransformByName(puppet, "SpikeBallMount_Loc");

		if (spikeBallMount) {
			if (show) {
				EffectController.get.PlayEffect("WeaponIdleFX", spikeBallMount, template.movement.color);
			} else {
				EffectController.get.StopEffect("WeaponIdleFX", spikeBallMount);
			}
		}
	}

	/// <summary>
	/// Moves by only one frame's worth of speed × deltaTime, so it must be called each frame to
	/// keep going. StopAllCoroutines lets a move interrupt any running action.
	/// </summary>
	public void MoveForward() {
		state = State.MOVE;

		StopAllCoroutines();
		
		// Blends only when the clip is not already playing and no other move has run this frame.
		if (!animationController.IsPlaying(forwardAnimation) && lastFrameAMoveCommandWasExecute < Time.frameCount)
			BlendAnimation(forwardAnimation, blendTime);
		
		position += TransformDirection(Vector3.forward) * Time.deltaTime * template.movement.speed[MovementType.COMBAT_NORMAL];

		lastFrameAMoveCommandWasExecute = Time.frameCount;
	}

	public void MoveBackwards() {
		state = State.MOVE;

		StopAllCoroutines();
		
		if (!animationController.IsPlaying(backwardsAnimation) && lastFrameAMoveCommandWasExecute < Time.frameCount)
			BlendAnimation(backwardsAnimation, blendTime);

		position += TransformDirection(Vector3.back) * Time.deltaTime * template.movement.speed[MovementType.COMBAT_BACKWARDS];

		lastFrameAMoveCommandWasExecute = Time.frameCount;
	}

	public void MoveLeft() {
		state = State.MOVE;

		StopAllCoroutines();
		
		if (!animationController.IsPlaying(sidestepLeftAnimation) && lastFrameAMoveCommandWasExecute < Time.frameCount)
			BlendAnimation(sidestepLeftAnimation, blendTime);

		// Left and right sidesteps share the COMBAT_SIDESTEP speed.
		position += TransformDirection(Vector3.left) * Time.deltaTime * template.movement.speed[MovementType.COMBAT_SIDESTEP];

		lastFrameAMoveCommandWasExecute = Time.frameCount;
	}

	public void MoveRight() {
		state = State.MOVE;

		StopAllCoroutines();
		
		if (!animationController.IsPlaying(sidestepRightAnimation) && lastFrameAMoveCommandWasExecute < Time.frameCount)
			BlendAnimation(sidestepRightAnimation, blendTime);

		position += TransformDirection(Vector3.right) * Time.deltaTime * template.movement.speed[MovementType.COMBAT_SIDESTEP];

		lastFrameAMoveCommandWasExecute = Time.frameCount;
	}

	public void StartParry() {
		// PARRY_IN is set at once, so isParrying is already true during the wind-in.
		state = State.PARRY_IN;

		StopAllCoroutines();
		
		StartCoroutine(DoStartParry());
	}
	
	private IEnumerator DoStartParry() {
		BlendAnimation(parryInAnimation, blendTime, false);

		// After the full wind-in clip, the parry holds on the idle parry clip until StopParry or
		// another action.
		yield return new WaitForSeconds(animationController.GetAnimationLength(parryInAnimation));

		state = State.PARRY_IDLE;

		PlayAnimation(parryIdleAnimation);
	}

	public void StopParry() {
		state = State.PARRY_OUT;

		StopAllCoroutines();
		
		StartCoroutine(DoStopParry());
	}

	private IEnumerator DoStopParry() {
		// The local state here is the clip's AnimationState, not the fighter's State.
		if (animationController.IsPlaying(parryInAnimation)) {
			AnimationState state = animationController.GetState(parryInAnimation);

			// If the wind-in is cut short, the wind-out starts at the mirrored point. Stopped at
			// 0.3 through, the out clip starts at 0.7 and waits 0.3 of its length, so the guard
			// drops from where it had reached.
			animationController.BlendAt(parryOutAnimation, blendTime, false, 1 - state.normalizedTime);

			yield return new WaitForSeconds(animationController.GetAnimationLength(parryOutAnimation) * state.normalizedTime);
		} else {
			BlendAnimation(parryOutAnimation, blendTime, false);

			yield return new WaitForSeconds(animationController.GetAnimationLength(parryOutAnimation));
		}

		// Either path ends in Idle, which sets IDLE.
		Idle();
	}

	public void StartHealing() {
		// The heal runs until StopHealing or any other action calls StopAllCoroutines.
		state = State.HEALING;

		StopAllCoroutines();

		StartCoroutine(Heal());
	}

	public void StopHealing() {
		Idle();
	}

	private IEnumerator Heal() {
		while (true) {
			BlendAnimation(combatIdleAnimation, blendTime);

			// One second of idle before regeneration and particles begin.
			yield return new WaitForSeconds(1);

			StartCoroutine(SpawnHealingParticles());

			while (true) {
				// Goes through subHealth each frame, so healing never passes the top of the
				// current tab.
				float healingAmount = Time.deltaTime * InfoController.get.baseRegeneration;
				
				subHealth += healingAmount;

				fightStats.healed += healingAmount;

				yield return 0;
			}
		}
	}

	private IEnumerator SpawnHealingParticles() {
		Transform mountPoint = Utilities.FindTransformByName(puppet, "Root");

		if (!mountPoint) {
			yield break;
		}

		while (true) {
			// Every half second, plays the effect only while the current tab is not yet full.
			if (subHealth < healthPerTab) {
				EffectController.get.PlayEffect("HealingFX", mountPoint, false);
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	public void ThornaxAttack() {
		state = State.THORNAX_ATTACK;

		StopAllCoroutines();

		StartCoroutine(DoThornaxAttack());
	}

	private IEnumerator DoThornaxAttack() {
		BlendAnimation(GetSpeedAffectedAnimation(thornaxAttackAnimation), blendTime, false);

		// The launch happens after the fixed delay, whatever the speed variant; the remaining wait
		// brings the total to the clip's length.
		yield return new WaitForSeconds(thornaxAttackTime);
		
		FightController.get.LaunchThornax(this);
		
		yield return new WaitForSeconds(animationController.GetAnimationLength(GetSpeedAffectedAnimation(thornaxAttackAnimation)) - thornaxAttackTime);
		
		Idle();
	}

	public void BackrollWithThornax() {
		// Without canBackroll nothing happens and the state is unchanged.
		if (info.canBackroll) {
			state = State.BACKROLL;

			StopAllCoroutines();

			StartCoroutine(DoBackroll());

			// Runs in parallel with the roll. If the roll ends before combatBackrollThornaxTime,
			// Idle's StopAllCoroutines cancels the launch.
			if (thornaxCharge > 0) {
				StartCoroutine(DoBackrollFireThornax());
			}
		}
	}

	private IEnumerator DoBackroll() {
		Transform spikeBallMount = Utilities.FindTransformByName(puppet, "SpikeBallMount_Loc");

		if (spikeBallMount) {
			EffectController.get.PlayEffect(backrollWithThornaxAnimation, spikeBallMount, template.movement.color);
		}

		BlendAnimation(backrollWithThornaxAnimation, blendTime, false);

		float animationLength = animationController.GetAnimationLength(backrollWithThornaxAnimation);
		
		// For example, a 1.2 s clip with 0.2 s and 0.3 s delays moves backward for 0.7 s.
		float movementTime = animationLength - template.movement.combatBackrollStartDelay - template.movement.combatBackrollEndDelay;

		yield return new WaitForSeconds(template.movement.combatBackrollStartDelay);

		yield return StartCoroutine(Translate(Vector3.back, template.movement.speed[MovementType.COMBAT_BACKROLL], movementTime));

		yield return new WaitForSeconds(template.movement.combatBackrollEndDelay);
		
		Idle();
	}

	private IEnumerator DoBackrollFireThornax() {
		yield return new WaitForSeconds(template.movement.combatBackrollThornaxTime);

		FightController.get.LaunchThornax(this);
	}

	public void LightAttack() {
		state = State.LIGHT_ATTACK;

		StopAllCoroutines();

		StartCoroutine(DoLightAttack());
	}

	private IEnumerator DoLightAttack() {
		Transform motionTrail = Utilities.FindTransformByName(puppet, "Effect_MotionTrail_LightAttack_Loc");

		if (motionTrail) {
			EffectController.get.PlayEffect("WeaponTrail_Light", motionTrail, template.movement.color);
		}

		BlendAnimation(GetSpeedAffectedAnimation(lightAttackAnimation), blendTime, false);

		// At normal speed the hit lands at 0.498 s; a _Slow clip gives 0.582 s and a _Fast clip
		// 0.456 s, but only when that clip exists.
		yield return new WaitForSeconds(GetSpeedAffectedDelay(lightAttackTime, lightAttackAnimation));
		
		FightController.get.LightHit(this);
		
		// Waits the remainder, so the whole sequence lasts one clip length.
		yield return new WaitForSeconds(animationController.GetAnimationLength(GetSpeedAffectedAnimation(lightAttackAnimation)) - GetSpeedAffectedDelay(lightAttackTime, lightAttackAnimation));
		
		Idle();
	}

	public void HeavyAttack() {
		state = State.HEAVY_ATTACK;

		StopAllCoroutines();

		StartCoroutine(DoHeavyAttack());
	}

	private IEnumerator DoHeavyAttack() {
		Transform motionTrail = Utilities.FindTransformByName(puppet, "Effect_MotionTrail_HeavyAttack_Loc");

		if (motionTrail) {
			EffectController.get.PlayEffect("WeaponTrail_Heavy", motionTrail, template.movement.color);
		}

		BlendAnimation(GetSpeedAffectedAnimation(heavyAttackAnimation), blendTime, false);

		yield return new WaitForSeconds(GetSpeedAffectedDelay(heavyAttackTime, heavyAttackAnimation));

		FightController.get.HeavyHit(this);

		yield return new WaitForSeconds(animationController.GetAnimationLength(GetSpeedAffectedAnimation(heavyAttackAnimation)) - GetSpeedAffectedDelay(heavyAttackTime, heavyAttackAnimation));
		
		Idle();
	}

	public void KickAttack() {
		if (info.canKick) {
			state = State.KICK_ATTACK;

			StopAllCoroutines();

			StartCoroutine(DoKickAttack());

			// The hit timer runs apart from the jump, so the hit lands at kickAttackTime however
			// the movement is timed.
			StartCoroutine(DoKickAttackHit());
		}
	}

	private IEnumerator DoKickAttack() {
		Transform motionTrail = Utilities.FindTransformByName(puppet, "Effect_MotionTrail_JumpKick_Loc");

		if (motionTrail) {
			EffectController.get.PlayEffect("WeaponTrail_Heavy", motionTrail, template.movement.color);
		}

		BlendAnimation(GetSpeedAffectedAnimation(kickAttackAnimation), blendTime, false);

		float animationLength = animationController.GetAnimationLength(GetSpeedAffectedAnimation(kickAttackAnimation));
		
		// The start delay is speed-shifted but the end delay is not.
		float movementTime = animationLength - GetSpeedAffectedDelay(template.movement.combatKickStartDelay, kickAttackAnimation) - template.movement.combatKickEndDelay;
		
		// Speed is chosen so the jump covers kickJumpDistance; for example, 2 units over 0.5 s
		// gives 4 per second.
		float speed = FightController.get.kickJumpDistance / movementTime;

		yield return new WaitForSeconds(GetSpeedAffectedDelay(template.movement.combatKickStartDelay, kickAttackAnimation));

		yield return StartCoroutine(Translate(Vector3.forward, speed, movementTime));

		yield return new WaitForSeconds(template.movement.combatKickEndDelay);
		
		Idle();
	}

	private IEnumerator DoKickAttackHit() {
		yield return new WaitForSeconds(GetSpeedAffectedDelay(kickAttackTime, kickAttackAnimation));

		FightController.get.KickHit(this);
	}

	public void LightImpact() {
		// STUNNED lasts one clip length, after which DoStun returns to Idle.
		state = State.STUNNED;

		StopAllCoroutines();

		StartCoroutine(DoStun(GetSpeedAffectedAnimation(lightImpactAnimation)));
	}

	public void HeavyImpact() {
		state = State.STUNNED;

		StopAllCoroutines();

		StartCoroutine(DoStun(GetSpeedAffectedAnimation(heavyImpactAnimation)));
	}

	public void ThornaxImpact() {
		state = State.STUNNED;

		StopAllCoroutines();

		StartCoroutine(DoStun(GetSpeedAffectedAnimation(thornaxImpactAnimation)));
	}

	public void KickImpact() {
		state = State.STUNNED;

		StopAllCoroutines();

		// Uses the light impact clip and knocks the fighter back.
		StartCoroutine(DoKickImpactStun(GetSpeedAffectedAnimation(lightImpactAnimation)));
	}

	public void BlockedKickImpact() {
		state = State.STUNNED;

		StopAllCoroutines();
		
		StartCoroutine(DoBlockedKickImpactStun(GetSpeedAffectedAnimation(lightImpactAnimation)));
	}
	
	private IEnumerator DoStun(string animation) {
		BlendAnimation(animation, blendTime, false);

		yield return new WaitForSeconds(animationController.GetAnimationLength(animation));

		Idle();
	}

	private IEnumerator DoKickImpactStun(string animation) {
		Transform kickEffects = Utilities.FindTransformByName(puppet, "Effect_JumpKickImpact_Loc");

		if (kickEffects) {
			EffectController.get.PlayEffectWithoutParenting("JumpDust", kickEffects);
		}

		BlendAnimation(animation, blendTime, false);

		float animationLength = animationController.GetAnimationLength(animation);
		
		float movementTime = animationLength - template.movement.combatKickImpactStartDelay - template.movement.combatKickImpactEndDelay;
		
		// The knock-back covers the same kickJumpDistance the attacker jumps.
		float speed = FightController.get.kickJumpDistance / movementTime;

		yield return new WaitForSeconds(template.movement.combatKickImpactStartDelay);

		yield return StartCoroutine(Translate(-Vector3.forward, speed, movementTime));

		yield return new WaitForSeconds(template.movement.combatKickImpactEndDelay);

		Idle();
	}

	private IEnumerator DoBlockedKickImpactStun(string animation) {
		BlendAnimation(animation, blendTime, false);

		// Pushes back just enough to restore the minimum gap: a minimum of 1.5 at a distance of
		// 1.0 moves 0.5 over the clip. Otherwise it only waits.
		float faultDistance = Mathf.Max(0, FightController.get.minDistanceBetweenGlatorians - FightController.get.distanceBetweenGlatorians);

		if (faultDistance > 0) {
			float movementTime = animationController.GetAnimationLength(animation);
			
			float speed = faultDistance / movementTime;

			yield return StartCoroutine(Translate(-Vector3.forward, speed, movementTime));
		} else {
			yield return new WaitForSeconds(animationController.GetAnimationLength(animation));
		}

		Idle();
	}

	public void DodgeLeft() {
		state = State.DODGE_LEFT;

		StopAllCoroutines();
		
		StartCoroutine(DoDodgeLeft());
	}

	private IEnumerator DoDodgeLeft() {
		BlendAnimation(dodgeLeftAnimation, blendTime, false);

		float animationLength = animationController.GetAnimationLength(dodgeLeftAnimation);
		
		yield return new WaitForSeconds(template.movement.combatDodgeLeftStartDelay);
		
		// Movement lasts the clip minus both delays, the same formula as dodgeMoveDistance.
		float movementTime = animationLength - template.movement.combatDodgeLeftStartDelay - template.movement.combatDodgeLeftEndDelay;

		yield return StartCoroutine(Translate(Vector3.left, template.movement.speed[MovementType.COMBAT_DODGE], movementTime));

		yield return new WaitForSeconds(template.movement.combatDodgeLeftEndDelay);
		
		Idle();
	}

	public void DodgeRight() {
		state = State.DODGE_RIGHT;

		StopAllCoroutines();
		
		StartCoroutine(DoDodgeRight());
	}

	private IEnumerator DoDodgeRight() {
		BlendAnimation(dodgeRightAnimation, blendTime, false);
		
		float animationLength = animationController.GetAnimationLength(dodgeRightAnimation);
		
		yield return new WaitForSeconds(template.movement.combatDodgeRightStartDelay);
		
		// Mirrors the left dodge but uses the right-dodge delays.
		float movementTime = animationLength - template.movement.combatDodgeRightStartDelay - template.movement.combatDodgeRightEndDelay;

		yield return StartCoroutine(Translate(Vector3.right, template.movement.speed[MovementType.COMBAT_DODGE], movementTime));
		
		yield return new WaitForSeconds(template.movement.combatDodgeRightEndDelay);
		
		Idle();
	}

	private IEnumerator Translate(Vector3 direction, float speed, float time) {
		// Moves in local direction each frame until the time is spent. The last frame can
		// overshoot, so the distance may slightly exceed speed × time; a time of zero or less does
		// not move at all.
		while (time > 0) {
			time -= Time.deltaTime;
			position += TransformDirection(direction) * Time.deltaTime * speed;

			yield return 0;
		}
	}
	
	public void Idle() {
		// Called at the end of each action coroutine; StopAllCoroutines there also ends the
		// caller, which is already finishing.
		state = State.IDLE;

		StopAllCoroutines();
		
		// The only blend here without the false argument, like MoveForward's and the Heal loop's
		// idle.
		BlendAnimation(combatIdleAnimation, blendTime);
	}

	public void Taunt() {
		state = State.TAUNT;

		StopAllCoroutines();

		StartCoroutine(DoTaunt());
	}

	private IEnumerator DoTaunt() {
		BlendAnimation(tauntAnimation, blendTime, false);

		yield return new WaitForSeconds(animationController.GetAnimationLength(tauntAnimation));

		Idle();
	}

	private float GetSpeedAffectedDelay(float delay, string animation) {
		// animation is a by-value parameter, so the ref call changes only this local copy.
		bool foundAnimation = TryGetSpeedAffectedAnimation(ref animation);

		if (foundAnimation) {
			switch (animationSpeed) {
			// Shifts only when the suffixed clip exists: SLOW adds 0.084 s, FAST subtracts 0.042
			// s, and the others return the delay unchanged.
			case AnimationSpeed.SLOW:
				return delay + 0.084f;

			case AnimationSpeed.FAST:
				return delay - 0.042f;
			}
		}
		
		return delay;
	}

	private string GetSpeedAffectedAnimation(string animation) {
		bool foundAnimation = TryGetSpeedAffectedAnimation(ref animation);

		// Falls back to the base name and logs when the variant clip is missing.
		if (!foundAnimation) {
			Debug.Log("Animation " + animation + " in " + animationSpeed + " speed does not exist for " + templateID, gameObject);
		}
		
		return animation;
	}

	private bool TryGetSpeedAffectedAnimation(ref string animation) {
		// For DEFAULT and MEDIUM the suffix is empty, so this only checks that the base clip
		// exists.
		string newAnimation = animation + animationSpeedStrings[(int) animationSpeed];

		if (animationController.HasAnimation(newAnimation)) {
			animation = newAnimation;

			return true;
		}

		return false;
	}

	public bool IsFacingRight() {
		// The facing is turned into camera space; a positive x means it points to the camera's
		// right.
		Vector3 forward = TransformDirection(Vector3.forward);

		return CameraController.main.transform.InverseTransformDirection(forward).x > 0;
	}
}
