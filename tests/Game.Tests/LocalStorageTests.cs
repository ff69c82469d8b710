/*
 * Exercises local profiles and the autosave on the file storage engine. Each test checks files
 * under Storage/ in the working folder, the trimmed GUI lines and the levels loaded. NewRun
 * imitates a new process: it resets the storage data, the profiles and the storage engine before
 * loading a level. Fresh deletes Storage/ so a test starts with no profiles or autosave. Create
 * types a name into field 1, clicks the create button and waits 4 s for the level change that may
 * follow. A last test round-trips a Hashtable through Store.Freeze and Store.Thaw.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Local profiles (ProfileSelection on FileStorageEngine) and the autosave (SimpleSaveGame, LegoLogin).</summary>
public class LocalStorageTests
{
	/// <summary>A new run in the same folder: no storage engine, variables or profiles in memory, Storage/ as the last run left it.</summary>
	static void NewRun(string level)
	{
		InfoController.get.storageData = InfoController.get.storageDataDefaults;
		PlayerProfileController.get.ClearProfiles();
		// Must come before Start, whose Engine.Reset destroys the storage engine.
		GameHost.ForgetStorageEngine();
		GameHost.Start(level);
		GameHost.Run(0.5f);
	}

	static void Fresh()
	{
		if (Directory.Exists("Storage")) Directory.Delete("Storage", true);
	}

	static void OpenLocal()
	{
		NewRun("ProfileSelection");
		// Chooses local profiles, which brings up the list or the create form.
		Assert.True(GameHost.Click(Local.STR["Local"]));
	}

	static void Create(string name)
	{
		GUI.Type(1, name);
		GameHost.Run(0.2f);
		Assert.True(GameHost.Click(Local.STR["CreateProfileButton"]));
		GameHost.Run(4f);
	}

	[Fact]
	public void AProfileIsCreatedListedContinuedAndDeleted()
	{
		Fresh();
		OpenLocal();
		// With no profiles, the create form shows the default name in field 1.
		Assert.Contains("  [field 1] " + Local.STR["DefaultProfileName"], GUI.Screen);
		Create("Ann");
		// Each profile lives in Storage/Profiles/<name>/Profile.data.
		Assert.True(File.Exists("Storage/Profiles/Ann/Profile.data"));
		Assert.Contains("== Level MainMenu ==", GameHost.Output);

		OpenLocal();
		Assert.Contains("  [button] Ann", GUI.Screen);
		GameHost.Click(Local.STR["Continue"]);
		GameHost.Run(4f);
		Assert.Contains("== Level MainMenu ==", GameHost.Output);
		Assert.Equal("Ann", PlayerProfileController.get.currentProfile.name);

		OpenLocal();
		// The first Delete asks to confirm, naming the profile; the second removes its folder.
		GameHost.Click(Local.STR["Delete"]);
		Assert.Contains("  label: Ann", GUI.Screen);
		GameHost.Click(Local.STR["Delete"]);
		Assert.False(Directory.Exists("Storage/Profiles/Ann"));
		Assert.Contains("  [field 1] " + Local.STR["DefaultProfileName"], GUI.Screen);
		Assert.DoesNotContain("  [button] Ann", GUI.Screen);
	}

	[Fact]
	public void DeletingAnotherProfileKeepsTheCurrentOne()
	{
		Fresh();
		OpenLocal();
		// Folders made directly on disk count as profiles once the list is read again.
		foreach (string name in new[] { "Ann", "Bob", "Cid" }) Directory.CreateDirectory("Storage/Profiles/" + name);
		OpenLocal();
		// First and last are taken from the controller's own list order.
		string first = PlayerProfileController.get[0].name, last = PlayerProfileController.get[2].name;
		GameHost.Click(first);
		GameHost.Click(Local.STR["Continue"]);
		GameHost.Run(4f);

		OpenLocal();
		GameHost.Click(last);
		GameHost.Click(Local.STR["Delete"]);
		GameHost.Click(Local.STR["Delete"]);
		// Deleting a profile other than the current one leaves the current one in place.
		Assert.Equal(first, PlayerProfileController.get.currentProfile.name);
	}

	[Fact]
	public void AnEmptyOrTakenNameIsRefused()
	{
		Fresh();
		OpenLocal();
		// An empty name shows the required-name label and creates nothing.
		Create("");
		Assert.Contains("  label: " + Local.STR["ProfileNameRequired"], GUI.Screen);
		Create("Ann");

		OpenLocal();
		// Profiles now exist, so the create form is opened with its button.
		GameHost.Click(Local.STR["CreateProfileButton"]);
		Create("Ann");
		Assert.Contains("  label: " + Local.STR["ProfileExists"], GUI.Screen);

		// A folder made after the list was read is still a taken name: the engine refuses it and the form comes back.
		Directory.CreateDirectory("Storage/Profiles/Bobby");
		Create("Bobby");
		Assert.Contains("  [field 1] Bobby", GUI.Screen);
		Assert.False(File.Exists("Storage/Profiles/Bobby/Profile.data"));
		Assert.DoesNotContain("== Level LegoLogin ==", GameHost.Output);
	}

	[Fact]
	public void AMissingProfileFileLoadsTheDefaultsAndACorruptOneFailsButBothGoOn()
	{
		Fresh();
		// A profile folder with no Profile.data file.
		Directory.CreateDirectory("Storage/Profiles/Bob");
		OpenLocal();
		GameHost.Click(Local.STR["Continue"]);
		GameHost.Run(4f);
		// The load still executes, using defaults.
		Assert.Contains("log: Executed: StorageOperation+LoadProfile", GameHost.Output);
		Assert.Contains("== Level MainMenu ==", GameHost.Output);

		File.WriteAllText("Storage/Profiles/Bob/Profile.data", "not a profile");
		OpenLocal();
		GameHost.Click(Local.STR["Continue"]);
		GameHost.Run(4f);
		// The corrupt file fails the load, yet MainMenu still follows.
		Assert.Contains("log: Execution failed: StorageOperation+LoadProfile", GameHost.Output);
		Assert.Contains("== Level MainMenu ==", GameHost.Output);
	}

	[Fact]
	public void LegoStoragesButtonsSaveAndLoadAndLegoLoginLoadsTheSaveInTheNextRun()
	{
		Fresh();
		NewRun("LegoStorage");
		InfoController.get.SetVariable("hasStartedOnePlayerTowerGame");
		PlayerProfileController.get.currentProfile.fightDifficulty = InfoController.Difficulty.HARD;
		GameHost.Click("save");
		// save writes the autosave to Storage/Autosave/Game.data.
		Assert.True(File.Exists("Storage/Autosave/Game.data"));
		PlayerProfileController.get.currentProfile.fightDifficulty = InfoController.Difficulty.EASY;
		GameHost.Click("load");
		// load restores the saved HARD over the unsaved EASY.
		Assert.Equal(InfoController.Difficulty.HARD, PlayerProfileController.get.currentProfile.fightDifficulty);

		NewRun("LegoLogin");
		GameHost.Run(4f);
		// In the next run, LegoLogin offers Continue and has already loaded HARD.
		Assert.Contains("  [button] " + Local.STR["ContinueGame"], GUI.Screen);
		Assert.Equal(InfoController.Difficulty.HARD, PlayerProfileController.get.currentProfile.fightDifficulty);
	}

	[Fact]
	public void BlankStringsAndSceneObjectsAreThawedAsFrozen()
	{
		GameHost.Start("SplashScreen");
		GameObject crate = new GameObject("Crate");
		Hashtable data = new Hashtable();
		data["name"] = " ";
		data["key"] = ' ';
		data["list"] = new ArrayList { crate, crate.transform, 7 };
		// Freeze and Thaw must keep a single-space string, a space char, and references to a scene
		// object and its transform next to an int.
		Hashtable thawed = (Hashtable)Store.Thaw(Store.Freeze(data));
		Assert.Equal(" ", thawed["name"]);
		Assert.Equal(' ', thawed["key"]);
		Assert.Equal(new ArrayList { crate, crate.transform, 7 }, (ArrayList)thawed["list"]);
	}

	[Fact]
	public void WithoutAnAutosaveLegoLoginFailsTheLoadAndGoesOn()
	{
		Fresh();
		NewRun("LegoLogin");
		GameHost.Run(4f);
		// With no autosave the load fails, MainMenu still loads, and no Continue button is
		// offered.
		Assert.Contains("log: Execution failed: StorageOperation+SimpleLoadGame", GameHost.Output);
		Assert.Contains("== Level MainMenu ==", GameHost.Output);
		Assert.DoesNotContain("  [button] " + Local.STR["ContinueGame"], GUI.Screen);
	}
}
