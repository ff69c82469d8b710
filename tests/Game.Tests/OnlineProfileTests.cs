/*
 * Drives the online branch of the profile screens end to end against a local database server that
 * each test starts on a free port. Each test calls StartServer before OpenOnline, because
 * OpenOnline writes the server's URL into the DatabaseStorageEngine and Dispose stops the server
 * held in the field. A test types into the screens with GUI.Type and GameHost.Click, then polls
 * with RunUntil until a level header shows in GameHost.Output or a label shows on GUI.Screen. It
 * then reads the server's profile table directly to see what was stored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Online profiles: ProfileSelection's online screens on DatabaseStorageEngine, with the database stand-in on loopback.</summary>
public class OnlineProfileTests : IDisposable
{
	/// <summary>
	/// Set by StartServer; every test here starts it first, since Dispose calls Stop on it whatever
	/// the test did.
	/// </summary>
	DbServer server;

	/// <summary>Stops the server; the status windows a login turned on stay off for the other tests, as at a start.</summary>
	public void Dispose() { server.Stop(); Storage.showStatusWindows = false; }

	/// <summary>A new run at ProfileSelection, without the autosave LegoLogin would load after it; Online chosen and the engine pointed at the server, as its inspector field does.</summary>
	void OpenOnline()
	{
		// Removing the local Storage folder and clearing the profiles keeps saves left by earlier
		// tests out of the run.
		if (Directory.Exists("Storage")) Directory.Delete("Storage", true);
		PlayerProfileController.get.ClearProfiles();
		Storage.showStatusWindows = false;
		// The engine's URL is set only after the Online click, on the engine object that Storage
		// holds at that point.
		GameHost.ForgetStorageEngine();
		GameHost.Start("ProfileSelection");
		GameHost.Run(0.5f);
		Assert.True(GameHost.Click(Local.STR["Online"]));
		Storage.engineGameObject.GetComponent<DatabaseStorageEngine>().URL = server.Url;
	}

	/// <summary>
	/// Runs the game in 0.02-second frames, sleeping 1 ms between them so other threads get time,
	/// until done returns true or 10 seconds of wall time pass. A timeout does not fail here; the
	/// next assertion reports it. The last 0.2 seconds lets the screen settle once the condition
	/// holds.
	/// </summary>
	static void RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.Elapsed.TotalSeconds < 10) { GameHost.Run(0.02f); Thread.Sleep(1); }
		GameHost.Run(0.2f);
	}

	/// <summary>
	/// GUI.Screen is a collection of drawn lines, so Contains matches a whole line with its leading
	/// indent, which is why callers add two spaces.
	/// </summary>
	static bool Shows(string line) { return GUI.Screen.Contains(line); }

	static void LogIn(string name, string password)
	{
		// Field 1 takes the login name and field 2 the password; a short run after each lets the
		// GUI take the text before the button is clicked.
		GUI.Type(1, name);
		GameHost.Run(0.1f);
		GUI.Type(2, password);
		GameHost.Run(0.1f);
		GameHost.Click(Local.STR["LoginButton"]);
	}

	void StartServer()
	{
		server = new DbServer(GameHost.FreePort());
		server.Start();
		server.Profiles["Ann"] = new DbServer.Profile { name = "Ann", password = "pw", email = "ann@example.com" };
	}

	[Fact]
	public void AProfileCreatedOnTheServerLogsInInTheNextRun()
	{
		StartServer();
		OpenOnline();
		GameHost.Click(Local.STR["CreateProfileButton"]);
		// The create form's four fields are filled in order, the password twice.
		string[] form = { "Bob", "bob@example.com", "s3cret", "s3cret" };
		for (int i = 0; i < form.Length; i++) { GUI.Type(i + 1, form[i]); GameHost.Run(0.1f); }
		GameHost.Click(Local.STR["Create"]);
		// Reaching LegoLogin shows creation finished; the server must then hold the email and a
		// non-empty data entry for the new profile.
		RunUntil(() => GameHost.Output.Contains("== Level LegoLogin =="));
		Assert.Equal("bob@example.com", server.Profiles["Bob"].email);
		Assert.NotEqual("", server.Profiles["Bob"].data);

		// A second OpenOnline wipes local storage and profiles, so this login has nothing local to
		// fall back on, and the LoadProfile log line shows the profile was loaded.
		OpenOnline();
		LogIn("Bob", "s3cret");
		RunUntil(() => GameHost.Output.Contains("== Level LegoLogin =="));
		Assert.Contains("log: Executed: StorageOperation+LoadProfile", GameHost.Output);
		Assert.Equal("Bob", PlayerProfileController.get.currentProfile.name);
	}

	[Fact]
	public void AWrongPasswordIsRefusedAndRetrievalAnswersFromWhetherTheLoginExists()
	{
		StartServer();
		OpenOnline();
		LogIn("Ann", "nope");
		// A refused login stays on the login screen with the ProfileLogin0 label and a retrieve
		// button, and LegoLogin never loads.
		RunUntil(() => Shows("  label: " + Local.STR["ProfileLogin0"]));
		Assert.Contains("  [button] " + Local.STR["RetrievePassword"], GUI.Screen);
		Assert.DoesNotContain("== Level LegoLogin ==", GameHost.Output);

		GameHost.Click(Local.STR["RetrievePassword"]);
		// The retrieve prompt opens filled with the name typed at login.
		Assert.Contains("  [field 1] Ann", GUI.Screen);
		GUI.Type(1, "Nobody");
		GameHost.Run(0.1f);
		GameHost.Click(Local.STR["OK"]);
		// An unknown name gets the RetrievePassword0 label, and after its OK the prompt returns
		// with the typed name kept; a known name then reaches RetrieveDone.
		RunUntil(() => Shows("  label: " + Local.STR["RetrievePassword0"]));
		GameHost.Click(Local.STR["OK"]);
		Assert.Contains("  [field 1] Nobody", GUI.Screen);	// the prompt comes back

		GUI.Type(1, "Ann");
		GameHost.Run(0.1f);
		GameHost.Click(Local.STR["OK"]);
		RunUntil(() => Shows("  label: " + Local.STR["RetrieveDone"]));
	}

	[Fact]
	public void ASavedGameGoesUpAndComesBackDown()
	{
		StartServer();
		OpenOnline();
		// The storage operations run directly, without the screens; the login sets currentProfile,
		// which is changed to HARD and saved to one slot.
		Assert.True(LegoStorageTests.Execute(new StorageOperation.ProfileLogin(new PlayerProfile("Ann", "pw"))).success);
		PlayerProfile ann = PlayerProfileController.get.currentProfile;
		ann.fightDifficulty = InfoController.Difficulty.HARD;
		Assert.True(LegoStorageTests.Execute(new StorageOperation.SaveGame(ann, new SavegameInfo("slot"))).success);
		Assert.Equal("slot", server.Profiles["Ann"].savegames.Single().id);

		// Local state is set back to EASY with an empty savegame list, so the names, infos and
		// load that follow must come from the server.
		ann.fightDifficulty = InfoController.Difficulty.EASY;
		ann.GetSavegames().Clear();
		Assert.True(LegoStorageTests.Execute(new StorageOperation.GetSavegameNames(ann)).success);
		Assert.True(LegoStorageTests.Execute(new StorageOperation.GetSavegameInfos(ann)).success);
		Assert.Equal("slot", ann.GetSavegames().Single().name);
		Assert.True(LegoStorageTests.Execute(new StorageOperation.LoadGame(ann, "slot")).success);
		Assert.Equal(InfoController.Difficulty.HARD, PlayerProfileController.get.currentProfile.fightDifficulty);

		// After the delete, the server's list is empty and loading the same slot fails.
		Assert.True(LegoStorageTests.Execute(new StorageOperation.DeleteGame(ann, "slot")).success);
		Assert.Empty(server.Profiles["Ann"].savegames);
		Assert.False(LegoStorageTests.Execute(new StorageOperation.LoadGame(ann, "slot")).success);
	}
}
