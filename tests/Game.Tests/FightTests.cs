/*
 * Plays fights through key taps and direct FightController calls. The checks cover health, fight
 * statistics, the AI's choices, pausing, and what a finished fight writes to the current profile
 * and the autosave. StartFight fills the global fight settings and switches to the Fighter
 * profile. It seeds Random with 7 and drops the storage engine, then loads FightArena and runs 3.5
 * s of countdown. fc and profile read the live singletons on every use, so they follow whatever
 * the latest level load made. Tests that change shared data (strength, the AI weights) put it back
 * in finally.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
	static FightController fc { get { return FightController.get; } }
	static PlayerProfile profile { get { return PlayerProfileController.get.currentProfile; } }

	/// <summary>Starts FightArena, Skrall against Malum, for the profile "Fighter" and runs the countdown; the AI plays Malum when asked to.</summary>
	static void StartFight(InfoController.GameMode mode, bool ai)
	{
		InfoController.get.gameMode = mode;
		// player2IsAI is always set. The ai argument instead enables or disables the
		// GlatorianFightAI component after the load.
		InfoController.get.player2IsAI = true;
		InfoController.get.fightDifficulty = InfoController.Difficulty.NORMAL;
		// Default bindings make z, up and escape reach the actions the comments below name.
		Options.ResetKeyBindings();
		InfoController.get.player1 = new GlatorianInfo();	// Skrall
		InfoController.get.player2 = new GlatorianInfo();
		InfoController.get.player2.id = GlatorianID.Malum;
		UseFighterProfile();
		Random.seed = 7;
		// Must come before Start, whose Engine.Reset destroys the storage engine.
		GameHost.ForgetStorageEngine();
		GameHost.Start("FightArena");
		Object.FindObjectOfType<GlatorianFightAI>().enabled = ai;
		GameHost.Run(3.5f);
	}

	static void UseFighterProfile()
	{
		// SetCurrentProfile returns false when no such profile exists; the profile is then added
		// and selected.
		if (!PlayerProfileController.get.SetCurrentProfile("Fighter"))
		{
			PlayerProfileController.get.AddProfile(new PlayerProfile("Fighter"));
			PlayerProfileController.get.SetCurrentProfile("Fighter");
		}
	}

	/// <summary>
	/// Key down for one frame, then key up followed by two frames (0.04 / 0.02).
	/// </summary>
	static void Tap(string key) { Input.KeyDown(key); GameHost.Run(0.02f); Input.KeyUp(key); GameHost.Run(0.04f); }

	/// <summary>Player 2 at the centre, player 1 the given distance to its right, both idle from now.</summary>
	static void Place(float distance)
	{
		fc.player1.Idle(); fc.player2.Idle();
		// Player 2 stands at the origin and player 1 at +distance on x.
		fc.player2.position = Vector3.zero; fc.player1.position = new Vector3(distance, 0, 0);
	}

	static bool Shown(string line) { return GUI.Screen.Any(l => l.Trim() == line); }

	[Fact]
	public void AFightRunsFromTheCountdownThroughPlayerKeysToTheEndScreen()
	{
		StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, false);
		int won = profile.avatar.fightsWon, level = profile.avatar.towerLevel;
		// The countdown reached 1 on screen.
		Assert.Contains(GameHost.Output, l => l.Trim() == "label: 1");
		Assert.True(fc.playing);
		Place(2f);
		Tap("z");	// a tap of Offensive: a light attack, 4 + 0.5 * strength 10
		Assert.NotNull(Utilities.FindTransformByName(fc.player1.puppet, "Effect_MotionTrail_LightAttack_Loc").Find("WeaponTrail_Light"));
		GameHost.Run(0.6f);
		// The light blow does 4 + 0.5 × 10 = 9.
		Assert.Equal(121f, fc.player2.health);
		Assert.NotNull(Utilities.FindTransformByName(fc.player1.puppet, "Effect_LightImpact_Loc").Find("LightImpact"));
		Assert.True(Shown("label: First strike!"));
		FightAnnouncement announcement = fc.GetComponents<FightAnnouncement>()[0];
		// Reads the private smallColor field of the first FightAnnouncement; an alpha above 0
		// means the announcement is visible.
		Assert.True(((Color)typeof(FightAnnouncement).GetField("smallColor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(announcement)).a > 0f);
		GameHost.Run(0.3f);
		Input.KeyDown("up"); Tap("z"); Input.KeyUp("up");	// Offensive with Up held: a heavy attack, 8 + strength 10
		GameHost.Run(1.2f);
		// From 121 the heavy blow of 18 leaves 103.
		Assert.Equal(103f, fc.player2.health);
		// At 5 health the next light blow of 9 ends the fight.
		fc.player2.health = 5f;
		Tap("z");
		GameHost.Run(3.5f);	// the end screen takes clicks once it has faded in
		Assert.False(fc.playing);
		Assert.Same(fc.player1, fc.winner);
		Assert.True(Shown("label: You won!"));
		Assert.True(Shown("label: 3 / 3 = 100%") || Shown("label: 2 / 2 = 100%"));
		Assert.Equal(won + 1, profile.avatar.fightsWon);
		// A tower win raises both fightsWon and towerLevel by one.
		Assert.Equal(level + 1, profile.avatar.towerLevel);
		GameHost.Click("Exit");
		GameHost.Run(1.5f);
		Assert.Contains("== Level ShowRoom ==", GameHost.Output);
		Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error"));	// the end screen has faded before the showroom loads
	}

	[Fact]
	public void ATowerFightSentToEachArenaFightsAndHardPlaysTheFastClips()
	{
		// One tower fight for each scene in Globals.fightArenaScenes.
		foreach (string arena in Globals.fightArenaScenes)
		{
			UseFighterProfile();
			InfoController.get.gameMode = InfoController.GameMode.ONE_PLAYER_TOWER;
			InfoController.get.fightTutorialShown = true;
			InfoController.get.fightDifficulty = InfoController.Difficulty.HARD;
			GlatorianAvatarInfo avatar = profile.avatar;
			// Puts the avatar at the tower level whose scene is this arena, so Challenge loads it.
			avatar.towerLevel = System.Array.FindIndex(InfoController.get.towers.GetTower(avatar.id).levels, l => l.scene.ToString() == arena);
			GameHost.Start("VulcShowroom");
			GameHost.Run(0.5f);
			// The signal stands in for clicking the Vulcanus exit, which brings up the Challenge
			// button.
			GameController.get.SendSignal("ExitClickedVulcanus");
			GameHost.Run(1.2f);
			GameHost.Click("Challenge");
			GameHost.Run(1.5f);
			Assert.Equal("== Level " + arena + " ==", GameHost.Output.Last(l => l.StartsWith("== Level")));
			// With the AI off, only the test's own attack happens.
			Object.FindObjectOfType<GlatorianFightAI>().enabled = false;
			GameHost.Run(3.5f);
			Assert.True(fc.playing);
			fc.LightAttack(fc.player2);
			// On HARD the light attack plays the _Fast clip.
			Assert.True(fc.player2.puppet.GetComponentInChildren<AnimationController>().IsPlaying("LightAttack_Fast"));
			Tap("escape");
			Assert.True(fc.paused);
			// A second escape unpauses before the next arena starts.
			Tap("escape");
		}
	}

	[Fact]
	public void DamageFollowsTheAttackKindTheStatsParryAndDodge()
	{
		StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, false);
		Glatorian p1 = fc.player1, p2 = fc.player2;
		Place(0.8f);
		// At 0.8 the kick is in reach and lands.
		fc.Hit(p1, FightController.AttackType.KICK);
		Assert.Equal(121f, p2.health);
		Place(2f);
		fc.Hit(p1, FightController.AttackType.KICK);	// out of kick reach
		Assert.Equal(121f, p2.health);
		InfoController.get.player1.addedStats.strength = 10;
		try
		{
			Place(2f);
			fc.Hit(p1, FightController.AttackType.LIGHT);	// 4 + 0.5 * 20
			// From 121, the light blow of 14 leaves 107.
			Assert.Equal(107f, p2.health);
			p2.Idle();
			fc.StartParry(p2);
			fc.Hit(p1, FightController.AttackType.LIGHT);	// parried: no damage
			fc.Hit(p1, FightController.AttackType.HEAVY);	// a heavy blow goes through a parry
			// The heavy blow of 8 + 20 = 28 goes through the parry: 107 − 28 = 79.
			Assert.Equal(79f, p2.health);
			// Both blows that met the parry are counted as parries, including the heavy one.
			Assert.Equal(2, p2.fightStats.parries);
			Place(2f);
			// After DodgeOut the heavy blow misses, and one dodge is recorded.
			fc.DodgeOut(p2);
			fc.Hit(p1, FightController.AttackType.HEAVY);
			Assert.Equal(79f, p2.health);
			Assert.Equal(1, p2.fightStats.dodges);
		}
		finally { InfoController.get.player1.addedStats.strength = 0; }
	}

	[Fact]
	public void HealingAddsUpToTheNextTabAndIsCounted()
	{
		StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, false);
		Glatorian p1 = fc.player1;
		p1.health = 100f;	// tabs of 26: 22 into the fourth
		fc.StartHeal(p1);
		// 3 s with a 1 s pause, then 1 a second, gives about 2, so health is near 102.
		GameHost.Run(3f);	// a second's pause, then 1 a second
		Assert.InRange(p1.health, 101.8f, 102.2f);
		Assert.InRange(p1.fightStats.healed, 1.8f, 2.2f);
		GameHost.Run(4f);
		// Healing stops at the end of the fourth tab: 4 × 26 = 104, not 100 + 6.
		Assert.Equal(104f, p1.health);
		fc.StopHeal(p1);
		// StopHeal returns the fighter to IDLE.
		Assert.Equal(Glatorian.State.IDLE, p1.state);
	}

	[Fact]
	public void AThornaxFliesHitsAndRecharges()
	{
		StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, false);
		Glatorian p1 = fc.player1, p2 = fc.player2;
		Place(8f);
		fc.ThornaxAttack(p1);
		GameHost.Run(1.5f);	// launched after 0.58 s, flies 10 m/s
		// The charge is spent on launch.
		Assert.True(p1.thornaxCharge < 0.1f);
		Assert.Equal(115f, p2.health);	// 10 + mind 10 - 0.5 * agility 10
		Assert.Equal(1, p1.fightStats.thornaxHits);
		fc.ThornaxAttack(p1);
		Assert.Equal(Glatorian.State.IDLE, p1.state);	// not charged
		// 14.5 s refills the charge completely.
		GameHost.Run(14.5f);
		Assert.True(p1.isThornaxFullyCharged);
		Place(3f);	// short range: half damage
		// Shifting both fighters 3 m keeps the distance at 3.
		p1.position += Vector3.right * 3f; p2.position += Vector3.right * 3f;	// away from the arena's centre
		fc.ThornaxAttack(p1);
		GameHost.Run(1.2f);
		// Half of 15 is 7.5, so 115 − 7.5 = 107.5.
		Assert.Equal(107.5f, p2.health);
		Assert.Equal(0, p2.fightStats.dodges);	// hit, so not dodged
	}

	[Fact]
	public void TheAiPicksItsMovesByItsData()
	{
		// The behaviour object is Malum's shared base data, so finally puts all five weights back
		// to 0.5.
		GlatorianFightAIBehaviour ai = InfoController.get.GetGlatorianBaseInfo(GlatorianID.Malum).fightAI;
		try
		{
			StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, false);
			FightStats s = fc.player2.fightStats;
			ai.attackOrWander = 1f; ai.meleeOrRanged = 0f; ai.kickOrStrike = 1f; ai.lightOrHeavy = 0f;	// wander first; then light blows only
			Place(2f);
			Object.FindObjectOfType<GlatorianFightAI>().enabled = true;
			// With attackOrWander at 1 no attack starts within 0.4 s.
			GameHost.Run(0.4f);
			Assert.Equal(0, s.lightAttacks + s.heavyAttacks + s.kickAttacks + s.thornaxAttacks);
			// At 0 the AI attacks; the other weights allow light blows only.
			ai.attackOrWander = 0f;
			GameHost.Run(3f);
			Assert.True(s.lightAttacks > 0);
			Assert.Equal(0, s.heavyAttacks + s.kickAttacks);
			Assert.True(fc.player1.health < fc.player1.maxHealth);	// the AI hits back
			ai.attackOrWander = 1f; ai.stayOrChicken = 1f;	// back away from an attack rather than parry or dodge
			Place(2f);
			float health = fc.player2.health;
			fc.LightAttack(fc.player1);
			GameHost.Run(0.8f);
			// Health is unchanged and there was no parry or dodge, so the AI backed out of reach.
			Assert.Equal(health, fc.player2.health);
			Assert.Equal(0, s.parries + s.dodges);
		}
		finally { ai.attackOrWander = ai.meleeOrRanged = ai.kickOrStrike = ai.lightOrHeavy = ai.stayOrChicken = 0.5f; }
	}

	[Fact]
	public void PauseStopsTimeAndExitLosesTheFightWhichIsSavedForTheNextRun()
	{
		// The AI is on here; the pause must still freeze it.
		StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, true);
		int lost = profile.avatar.fightsLost;
		Tap("escape");
		Assert.True(fc.paused);
		Assert.True(Shown("label: Game paused"));
		Vector3 p2 = fc.player2.position;
		float health = fc.player1.health;
		// A tap during the pause must do nothing: no attack, no movement, no damage.
		Tap("z");
		GameHost.Run(2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(p2, fc.player2.position);
		Assert.Equal(health, fc.player1.health);
		Assert.Equal(0, fc.player1.fightStats.lightAttacks);
		// Exiting gives the fight to player 2 and counts as a loss.
		GameHost.Click("Exit");
		GameHost.Run(3f);
		// Leaving the pause puts time back to normal speed.
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(fc.player2, fc.winner);
		Assert.True(Shown("label: Malum won!"));
		Assert.True(Shown("[button] Challenge | " + Local.STR["TryAgain"]));
		Assert.Equal(lost + 1, profile.avatar.fightsLost);
		// a new run loads the autosave
		PlayerProfileController.get.ClearProfiles();
		// Loading the autosave restores the Fighter profile and the raised lost count.
		Storage.Execute(new StorageOperation.SimpleLoadGame());
		GameHost.Run(0.1f);
		Assert.Equal("Fighter", profile.name);
		Assert.Equal(lost + 1, profile.avatar.fightsLost);
		GameHost.Click("Challenge");
		GameHost.Run(3.5f);
		Assert.True(fc.playing);
		// The retried fight starts player 1 at full health.
		Assert.Equal(fc.player1.maxHealth, fc.player1.health);
	}

	[Fact]
	public void ALeagueWinAdvancesTheRankAndKeepsTheRecords()
	{
		StartFight(InfoController.GameMode.ONE_PLAYER_LEAGUE, false);
		GlatorianAvatarInfo avatar = profile.avatar;
		// Opponent and best opponent both start at FIFTH in LEAGUE_ONE, so a win moves both to
		// FOURTH.
		avatar.fightOpponent.position = avatar.bestFightOpponent.position = GlatorianLeague.Position.FIFTH;
		avatar.fightOpponent.league = avatar.bestFightOpponent.league = GlatorianLeague.ID.LEAGUE_ONE;
		// Row 0, column = Malum's position in GlatorianID's value order.
		int defeated = profile.fightOpponentDefeatedCount[0, System.Array.IndexOf(System.Enum.GetValues(typeof(GlatorianID)), GlatorianID.Malum)];
		fc.player1.fightStats.healed = 3f;
		fc.player1.fightStats.lightAttacks = 4;
		// 3 hits out of 4 attacks is 0.75, which the profile's best hit rate must reach.
		fc.player1.fightStats.lightHits = 3;
		// Zero health ends the fight within the 5 frames that follow.
		fc.player2.health = 0f;
		GameHost.Run(0.1f);
		Assert.Equal(GlatorianLeague.Position.FOURTH, avatar.bestFightOpponent.position);
		Assert.Equal(GlatorianLeague.Position.FOURTH, avatar.fightOpponent.position);
		Assert.Equal(defeated + 1, profile.fightOpponentDefeatedCount[0, System.Array.IndexOf(System.Enum.GetValues(typeof(GlatorianID)), GlatorianID.Malum)]);
		// The variable is named "<avatar id> defeated Malum".
		Assert.True(InfoController.get.IsVariableSet(avatar.id + " defeated Malum"));
		Assert.True(profile.mostFightHeal >= 3f);
		Assert.True(profile.mostFightHitsSucceededPercent >= 0.75f);
	}

	[Fact]
	public void AWinWithoutAnAttackKeepsAHitRateInTheProfile()
	{
		StartFight(InfoController.GameMode.ONE_PLAYER_TOWER, false);
		fc.player2.health = 0f;
		GameHost.Run(0.1f);
		// A win with 0 hits out of 0 attacks must still store a number.
		Assert.False(float.IsNaN(profile.mostFightHitsSucceededPercent));
	}
}
