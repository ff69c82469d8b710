/*
 * Exercises the single-player menus and the show room: the main menu's new-game confirmation, stat
 * points on the character sheet, the avatar tooltip, shield and opponent picking, options kept
 * across runs, awards, credits and the tower tutorial. The controllers are shared singletons, so
 * Profile puts them in a known state first: one fresh profile in one-player tower mode with award
 * data and info variables cleared. Signal loads a level and sends one GameController signal.
 * SaveAndLoad saves, lets the caller spoil the in-memory value, then loads, so a later assertion
 * passes only if storage brought the value back. Screens are read from GUI.Screen lines, and level
 * changes from the "== Level X ==" lines in GameHost.Output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShowRoomTests
{
	static PlayerProfile Profile()
	{
		PlayerProfileController.get.ClearProfiles();
		PlayerProfileController.get.AddProfile(new PlayerProfile("Tester"));
		PlayerProfileController.get.SetCurrentProfile("Tester");
		// A new empty table means no award counts as unlocked from an earlier test; unlock flags
		// live in this table, as the Legend check below shows.
		AwardController.get.storageData = new Hashtable();
		InfoController.get.Clear();
		InfoController.get.gameMode = InfoController.GameMode.ONE_PLAYER_TOWER;
		return PlayerProfileController.get.currentProfile;
	}

	/// <summary>
	/// Index of the first screen line equal to text after trimming, or -1; comparing two indexes
	/// tells which button is drawn above the other.
	/// </summary>
	static int Line(string text) { return GUI.Screen.ToList().FindIndex(l => l.Trim() == text); }
	static bool Shows(string text) { return Line(text) >= 0; }

	/// <summary>
	/// The 0.5 seconds lets the level start before the signal, and the 1.2 seconds gives the window
	/// it opens time to appear.
	/// </summary>
	static void Signal(string level, string signal)
	{
		GameHost.Start(level);
		GameHost.Run(0.5f);
		GameController.get.SendSignal(signal);
		GameHost.Run(1.2f);
	}

	/// <summary>
	/// Press and release with frames in between, so code that watches for key-down and for key-up
	/// each sees one change.
	/// </summary>
	static void Key(string key)
	{
		Input.KeyDown(key);
		GameHost.Run(0.1f);
		Input.KeyUp(key);
		GameHost.Run(0.2f);
	}

	static void SaveAndLoad(Action between)
	{
		// Dropping the cached engine makes the save and load run on a newly chosen engine rather
		// than one kept by an earlier test.
		GameHost.ForgetStorageEngine();
		Storage.Execute(new StorageOperation.SimpleSaveGame());
		GameHost.Run(0.2f);
		between();
		Storage.Execute(new StorageOperation.SimpleLoadGame());
		GameHost.Run(0.2f);
	}

	[Fact]
	public void MainMenuAsksBeforeANewGameAndItsButtonsLeadOn()
	{
		Profile();
		// With this variable set, the menu offers ContinueGame, and NewGame first asks for
		// confirmation; the second NewGame click confirms and opens the difficulty picker. After
		// the start, the variable is still set for the new game.
		InfoController.get.SetVariable("hasStartedOnePlayerTowerGame");
		GameHost.Start("MainMenu");
		GameHost.Run(1.2f);
		Assert.True(Shows("[button] " + Local.STR["ContinueGame"]));
		GameHost.Click(Local.STR["Options"]);
		GameHost.Run(1.2f);
		Assert.True(Shows("[button] " + Local.STR["OnePlayerControls"]));
		GameHost.Click(Local.STR["Close"]);
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["NewGame"]);
		GameHost.Run(1.2f);
		Assert.True(Shows("label: " + Local.STR["NewGameConfirmation"]));
		GameHost.Click(Local.STR["NewGame"]);
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["Difficulty_Hard"]);
		GameHost.Click(Local.STR["ClickToStart"]);
		GameHost.Run(3f);
		Assert.Contains("== Level ShowRoom ==", GameHost.Output);
		Assert.Equal(InfoController.Difficulty.HARD, InfoController.get.fightDifficulty);
		Assert.True(InfoController.get.IsVariableSet("hasStartedOnePlayerTowerGame"));
	}

	[Fact]
	public void BackFromTheNewGamePickerKeepsTheGameThatContinueGoesOnWith()
	{
		Profile();
		InfoController.get.SetVariable("hasStartedOnePlayerTowerGame");
		// Kept marks the running game: Back from the picker and then ContinueGame must reach
		// ShowRoom with it still set.
		InfoController.get.SetVariable("Kept");
		GameHost.Start("MainMenu");
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["NewGame"]);
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["NewGame"]);
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["Back"]);
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["ContinueGame"]);
		GameHost.Run(3f);
		Assert.Contains("== Level ShowRoom ==", GameHost.Output);
		Assert.True(InfoController.get.IsVariableSet("Kept"));
	}

	[Fact]
	public void TheCharacterSheetSpendsAStatPointThatIsSaved()
	{
		// One free point, which Plus moves to strength. The lambda zeroes strength between save
		// and load, so a strength of 1 afterwards shows the save held it.
		Profile().avatar.unusedStatPoints = 1;
		Signal("ShowRoom", "AvatarClicked");
		Assert.True(Shows("label: " + Local.STR["Abilities"] + " [1]"));
		GameHost.Click("Plus");
		GameHost.Click("Exit");
		GameHost.Run(1f);
		SaveAndLoad(() => PlayerProfileController.get.currentProfile.avatar.addedStats.strength = 0);
		GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
		Assert.Equal(1, avatar.addedStats.strength);
		Assert.Equal(0, avatar.unusedStatPoints);
	}

	[Fact]
	public void TheAvatarStandsOnThePodiumShowsItsTooltipUnderTheMouseAndAClickOnItOpensTheCharacterSheet()
	{
		Profile();
		GameHost.Start("ShowRoom");
		GameHost.Run(0.5f);
		// The avatar is found by its object name and given mouse messages directly, as Unity sends
		// them to a collider under the cursor.
		GameObject avatar = GameObject.Find("[SelectedGlatorian] (Glatorian)");
		avatar.SendMessage("OnMouseEnter");
		GameHost.Run(0.2f);
		Assert.True(Shows("label: " + Local.STR["ShowCharacterSheet"]));
		avatar.SendMessage("OnMouseDown");
		GameHost.Run(1f);
		Assert.True(Shows("label: " + Local.STR["Abilities"]));
	}

	[Fact]
	public void TheArrowStepsOnFromAPickedShieldAndThePickedOpponentIsFought()
	{
		Profile();
		InfoController.get.SetVariable("LeagueLEAGUE_ONE completed");	// the shields of league one show
		GameHost.Start("ShowRoom");
		GameHost.Run(0.5f);
		// Picking a shield and then the right arrow moves the selected glatorian on, checked as
		// Gelu; Exit then leads to the opponent list, where STRAKK is picked and challenged.
		GameObject.Find("KiinaShield").SendMessage("OnMouseDown");
		GameController.get.SendSignal("RightArrowClicked");
		Assert.Equal(GlatorianID.Gelu, PlayerProfileController.get.currentProfile.avatar.id);
		GameController.get.SendSignal("ExitClicked");
		GameHost.Run(1.2f);
		GameHost.Click("STRAKK");
		GameHost.Click("Challenge");
		GameHost.Run(3f);
		// Only the most recent level header is compared, as Output also holds headers of levels
		// passed through on the way.
		Assert.Equal("== Level FightArena ==", GameHost.Output.Last(l => l.StartsWith("== Level")));
		Assert.Equal(TemplateID.Strakk, FightController.get.player2ID);
	}

	[Fact]
	public void StatPointsCannotGoBelowZeroOrPastWhatIsFree()
	{
		GlatorianAvatarInfo avatar = Profile().avatar;
		avatar.unusedStatPoints = 1;
		Signal("ShowRoom", "AvatarClicked");
		// A second Plus with no points left and a second Minus with nothing added change nothing,
		// so the values go to 1/0 and then back to 0/1.
		GameHost.Click("Plus");
		GameHost.Click("Plus");
		Assert.Equal(new[] { 1, 0 }, new[] { avatar.addedStats.strength, avatar.unusedStatPoints });
		GameHost.Click("Minus");
		GameHost.Click("Minus");
		Assert.Equal(new[] { 0, 1 }, new[] { avatar.addedStats.strength, avatar.unusedStatPoints });
		GameHost.Click("Exit");
		GameHost.Run(1f);
	}

	[Fact]
	public void AReboundKeyAndTheSlidersQualityAndVolumeAreKeptInTheProfileForTheNextRun()
	{
		Profile();
		Options.ResetKeyBindings();
		Signal("ShowRoom", "BigShieldClicked");
		// Clicking the button labelled with the current binding starts a capture, and the key
		// pressed next becomes the binding; the x row then sits above the z row.
		GameHost.Click(Options.current.keyBindings["PLAYER1_Offensive"].binding);
		GameHost.Run(1.2f);
		Key("x");
		Assert.True(Line("[button] x") < Line("[button] z"));
		GameHost.Click(Local.STR["Graphics"]);
		// Slider 1 on the Graphics tab set to 2 ends as QualityLevel.Simple after the reload, and
		// slider 1 on the Audio tab sets master volume to 0.3.
		GUI.Slide(1, 2f);
		GameHost.Run(0.2f);
		GameHost.Click(Local.STR["Audio"]);
		GUI.Slide(1, 0.3f);
		GameHost.Run(0.2f);
		GameHost.Click(Local.STR["Close"]);
		GameHost.Run(1f);
		// The cursor is turned off directly before the save, and afterwards bindings, cursor,
		// quality and volume go back to other values, so each asserted value must come from the
		// saved profile.
		Options.softwareCursor = false;
		GameHost.ForgetStorageEngine();
		Storage.Execute(new StorageOperation.SimpleSaveGame());
		GameHost.Run(0.2f);
		Options.ResetKeyBindings(); Options.softwareCursor = true; Options.qualityLevel = 5; AudioController.get.masterVolume = 1f;
		// a new run loads the saved game in LegoLogin, while the level loader fades the sound
		LevelLoader.get.Load("LegoLogin");
		// Six seconds lets LegoLogin load the save and move on to MainMenu.
		GameHost.Run(6f);
		Assert.Equal("== Level MainMenu ==", GameHost.Output.Last(l => l.StartsWith("== Level")));
		Assert.Equal(new[] { "x", "z" }, new[] { Options.current.keyBindings["PLAYER1_Offensive"].binding, Options.current.keyBindings["PLAYER1_Defensive"].binding });
		Assert.False(Options.softwareCursor);
		Assert.Equal(QualityLevel.Simple, QualitySettings.currentLevel);
		Assert.Equal(0.3f, AudioController.get.masterVolume);
	}

	[Fact]
	public void AnAwardWhoseRuleIsMetIsAnnouncedListedAndKept()
	{
		// One lost tower fight meets WelcomeRookie's rule, and the stat-point reward opens a
		// second window on entering the show room.
		Profile().avatar.LoseFight(InfoController.GameMode.ONE_PLAYER_TOWER);
		PlayerProfileController.get.currentProfile.avatar.lastLevelReward = new GlatorianTowerLevelReward { statPoints = 1 };
		GameHost.Start("ShowRoom");
		GameHost.Run(1.5f);
		Assert.True(Shows("label: " + Local.STR["AwardUnlocked"]));
		// the reward's window opens last, so it is on top and takes the first OK
		GameHost.Click(Local.STR["OK"]);
		GameHost.Run(1f);
		// After the first OK the StatsRewarded window is gone, leaving the award window for the
		// second OK; the collection then counts 1 of 15.
		Assert.False(Shows("label: " + Local.STR["StatsRewarded"]));
		GameHost.Click(Local.STR["OK"]);
		GameController.get.SendSignal("AwardBannerClicked");
		GameHost.Run(1.2f);
		Assert.True(Shows("label: " + Local.STR["YourCollection"] + " (1/15)"));
		// Clearing the award data between save and load checks that the unlock is restored from
		// the save.
		SaveAndLoad(() => AwardController.get.storageData = new Hashtable());
		Assert.True(AwardController.get.IsAwardUnlocked("WelcomeRookie"));
	}

	[Fact]
	public void TheAwardsBookListsAnyNumberOfAwards()
	{
		Profile();
		// The award list is shared, so it is copied and put back in finally even when an assertion
		// fails. Counts 0, 1 and 3 check the empty, single and several cases, each with one [box]
		// line per award and the Exit button.
		List<Award> all = new List<Award>(AwardController.get.awards);
		try
		{
			foreach (int n in new[] { 0, 1, 3 })
			{
				AwardController.get.awards.Clear();
				AwardController.get.awards.AddRange(all.Take(n));
				Signal("ShowRoom", "AwardBannerClicked");
				Assert.Equal(n, GUI.Screen.Count(l => l.Trim().StartsWith("[box]")));
				Assert.True(Shows("[button] Exit | " + Local.STR["Back"]));
			}
		}
		finally
		{
			AwardController.get.awards.Clear();
			AwardController.get.awards.AddRange(all);
		}
	}

	[Fact]
	public void EachAwardTypeUnlocksExactlyAtItsGoal()
	{
		PlayerProfile p = Profile();
		GlatorianAvatarInfo a = p.avatar;
		Glatorian g = (Glatorian)new GameObject("Winner").AddComponent(typeof(Glatorian));
		// atGoal asserts the award is locked, applies one last step, then asserts it unlocked, so
		// each goal is met exactly there and not before. For example, NeverGiveUp opens on the
		// fifth loss (1 + 3 + 1) and Gladiator on the tenth win (9 + 1).
		Func<string, bool> unlocked = name => AwardController.get.awards.First(x => x.name == name).unlocked;
		Action<string, Action> atGoal = (name, last) => { Assert.False(unlocked(name), name); last(); Assert.True(unlocked(name), name); };

		atGoal("WelcomeRookie", () => a.LoseFight(InfoController.GameMode.ONE_PLAYER_TOWER));
		for (int i = 1; i < 4; i++) a.LoseFight(InfoController.GameMode.ONE_PLAYER_TOWER);
		atGoal("NeverGiveUp", () => a.LoseFight(InfoController.GameMode.ONE_PLAYER_TOWER));
		for (int i = 0; i < 9; i++) a.WinFight(InfoController.GameMode.ONE_PLAYER_TOWER, null, g, GlatorianID.Skrall);
		atGoal("Gladiator", () => a.WinFight(InfoController.GameMode.ONE_PLAYER_TOWER, null, g, GlatorianID.Skrall));
		// Each goal below is set up one step short, and the last write completes it.
		p.fightOpponentDefeatedCount[0, 0] = 2;
		atGoal("Nemesis", () => p.fightOpponentDefeatedCount[3, 0] = 1);
		foreach (int opponent in new[] { 5, 4, 3, 2 }) p.fightOpponentDefeatedCount[1, opponent] = 1;
		atGoal("RoundTable", () => p.fightOpponentDefeatedCount[4, 1] = 1);
		// OneHitWonder opens at 1 hit and not 2, and CombatMedic at 30 heal and not 29.9, so both
		// limits count as reached when equal.
		p.lowestFightWonHits = 2;
		atGoal("OneHitWonder", () => p.lowestFightWonHits = 1);
		p.mostFightHeal = 29.9f;
		atGoal("CombatMedic", () => p.mostFightHeal = 30f);
		atGoal("DestinedWarrior", () => a.bestFightOpponent.league = GlatorianLeague.ID.LEAGUE_TWO);
		// Pacifist needs six NPC speak variables: five are set first and Zesk is the sixth.
		// BlastFromThePast opens when the layer variable goes from 9 to 10.
		foreach (string npc in new[] { "Atakus", "Berix", "Metus", "Raanu", "Tarduk" }) InfoController.get.SetVariable("NPC_Speak_" + npc);
		atGoal("Pacifist", () => InfoController.get.SetVariable("NPC_Speak_Zesk"));
		InfoController.get.SetVariable("NPC_Layer_Done", 9f);
		atGoal("BlastFromThePast", () => InfoController.get.SetVariable("NPC_Layer_Done", 10f));
		// SpikeMaster opens on the first WinSpike(3, 0), and SpikeChampion on the fourth
		// WinSpike(3, 1).
		atGoal("SpikeMaster", () => a.WinSpike(3, 0));
		for (int i = 1; i < 4; i++) a.WinSpike(3, 1);
		atGoal("SpikeChampion", () => a.WinSpike(3, 1));
		// Damage upgrades are reset before the stat goals; Indestructible opens at toughness 4 and
		// Powerhouse at strength 6.
		a.addedStats.damage = new GlatorianDamageUpgrades();
		a.addedStats.toughness = 3;
		atGoal("Indestructible", () => a.addedStats.toughness = 4);
		a.addedStats.strength = 5;
		atGoal("Powerhouse", () => a.addedStats.strength = 6);
		// Builds award data with the first n awards flagged under name + "_Unlocked"; 13 flags
		// leave Legend locked and 14 unlock it.
		Func<int, Hashtable> firstUnlocked = n => new Hashtable(AwardController.get.awards.Take(n).ToDictionary(x => x.name + "_Unlocked", x => (object)true));
		AwardController.get.storageData = firstUnlocked(13);
		atGoal("Legend", () => AwardController.get.storageData = firstUnlocked(14));
	}

	[Fact]
	public void TheCreditsScrollByAndAKeyGoesBack()
	{
		Profile();
		GameHost.Start("MainMenu");
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["Options"]);
		GameHost.Run(1.2f);
		GameHost.Click(Local.STR["Credits"]);
		GameHost.Run(3f);
		Assert.True(Shows("[texture] CreditsLogo") && Shows("label: Thank you for playing"));
		// Escape leaves the credits and returns to MainMenu.
		Key("escape");
		GameHost.Run(3f);
		Assert.Equal("== Level MainMenu ==", GameHost.Output.Last(l => l.StartsWith("== Level")));
	}

	[Fact]
	public void TheFirstTowerFightShowsTheTutorialWhoseContinueLoadsTheOpponentsArena()
	{
		Profile();
		// The tutorial shows only while fightTutorialShown is false; its Continue loads the first
		// level scene of MataNui's tower.
		InfoController.get.fightTutorialShown = false;
		Signal("VulcShowroom", "ExitClickedVulcanus");
		GameHost.Click("Challenge");
		GameHost.Run(3f);
		Assert.Contains("== Level FightTutorial ==", GameHost.Output);
		GameHost.Run(1f);
		GameHost.Click("Continue");
		GameHost.Run(3f);
		Assert.Equal("== Level " + InfoController.get.towers.GetTower(GlatorianID.MataNui).levels[0].scene + " ==", GameHost.Output.Last(l => l.StartsWith("== Level")));
	}
}
