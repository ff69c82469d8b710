/*
 * Opens and uses the debug menu with simulated key presses and GUI input. A code typed one key at
 * a time, followed by ctrl+0, opens the menu. Tests then add categories and scenes, send signals
 * and assign variables through its numbered fields. Press takes one 0.02 s frame for each edge of
 * a key: CeilToInt(0.02 / 0.02 − 0.001) = 1. OpenAt deletes the two PlayerPrefs lists first, so
 * every test starts with no saved categories or scenes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugMenuTests
{
	static void Press(string key)
	{
		Input.KeyDown(key);
		GameHost.Run(0.02f);
		Input.KeyUp(key);
		GameHost.Run(0.02f);
	}

	static void CtrlZero()
	{
		// ctrl is held down across the whole press of 0, so the game sees the chord.
		Input.KeyDown("left ctrl");
		Press("0");
		Input.KeyUp("left ctrl");
		GameHost.Run(0.1f);
	}

	/// <summary>Starts a level, types the menu's code and opens it with ctrl+0.</summary>
	static void OpenAt(string level)
	{
		PlayerPrefs.DeleteKey("DebugMenu_Categories");
		PlayerPrefs.DeleteKey("DebugMenu_Scenes");
		GameHost.Start(level);
		GameHost.Run(0.1f);
		// ctrl+0 before the code must not open the menu.
		CtrlZero();
		Assert.False(DebugMenu.get.isOpen);
		foreach (char c in "placeholder") Press(c.ToString());
		CtrlZero();
		Assert.True(DebugMenu.get.isOpen);
	}

	[Fact]
	public void AtTheLicencePromptTheCodeAndCtrlZeroOpenNoMenu()
	{
		GameHost.Start("License");
		GameHost.Run(0.1f);
		foreach (char c in "placeholder") Press(c.ToString());
		CtrlZero();
		// At the License level no DebugMenu object exists at all.
		Assert.False(DebugMenu.exist);
		Assert.False(GameHost.Click("Scene"));
		// License is the only level loaded, so the input moved nothing on.
		Assert.Equal(new[] { "== Level License ==" }, GameHost.Output.Where(l => l.StartsWith("== Level ")));
	}

	[Fact]
	public void TheCodeAndCtrlZeroOpenTheMenuAndAStateButtonSendsItsSignal()
	{
		OpenAt("RandomTest");
		List<string> signals = new List<string>();
		GameController.get.signalEvent += signals.Add;
		GUI.Type(1, "Arena");
		GameHost.Run(0.1f);
		// The + button stores the text of field 1 in the PlayerPrefs list.
		GameHost.Click("+");
		Assert.Equal("Arena", PlayerPrefs.GetString("DebugMenu_Categories"));
		GameHost.Click("Arena");
		GUI.Type(2, "s_Win");
		GameHost.Run(0.1f);
		// Activate sends the signal named in field 2, exactly once.
		GameHost.Click("Activate");
		Assert.Equal(new[] { "s_Win" }, signals);
	}

	[Fact]
	public void AVariableAssignedInTheMenuIsReadBackAsANumberOrAsText()
	{
		OpenAt("RandomTest");
		GameHost.Click("Variables");
		GUI.Type(2, "Gold");
		GameHost.Run(0.1f);
		GUI.Type(3, "12.5");
		GameHost.Run(0.1f);
		GameHost.Click("Assign variable");
		// Text that parses as a number is stored as a float and displayed.
		Assert.Equal(12.5f, InfoController.get.GetVariable<float>("Gold"));
		Assert.Contains("label: 12.5", GUI.Screen.Select(l => l.Trim()));
		GUI.Type(3, "lots");
		GameHost.Run(0.1f);
		GameHost.Click("Assign variable");
		Assert.Equal("lots", InfoController.get.variables["Gold"]);
		// Text that isn't a number is stored as a string, which GetVariable<float> reads as 0.
		Assert.Equal(0f, InfoController.get.GetVariable<float>("Gold"));
	}

	[Fact]
	public void TheSceneListLoadsALevelAndTheMenuStaysOpen()
	{
		OpenAt("RandomTest");
		GameHost.Click("Scene");
		GUI.Type(1, "GUITest");
		GameHost.Run(0.1f);
		GameHost.Click("+");
		Assert.Equal("GUITest", PlayerPrefs.GetString("DebugMenu_Scenes"));
		GameHost.Click("GUITest");
		GameHost.Run(0.2f);
		Assert.Contains("== Level GUITest ==", GameHost.Output);
		Assert.True(DebugMenu.get.isOpen);
		// The menu survives the level load, and only one instance of it exists.
		Assert.Single(Object.FindObjectsOfType(typeof(DebugMenu)));
	}

	[Fact]
	public void RandomTestLogsTheExpectedShares()
	{
		GameHost.Start("RandomTest");
		GameHost.Run(0.1f);
		// The first line with " - " holds two shares; the log prefix is stripped from the first.
		string[] shares = GameHost.Output.First(l => l.Contains(" - ")).Split(" - ");
		Assert.InRange(float.Parse(shares[0].Replace("log: ", ""), CultureInfo.InvariantCulture), 0.64f, 0.69f);
		Assert.InRange(float.Parse(shares[1], CultureInfo.InvariantCulture), 0.31f, 0.36f);
		// The next line holds space-separated "key:count" pairs; only the counts are kept.
		int[] counts = GameHost.Output.First(l => l.Contains("1:")).Replace("log: ", "").Split(' ').Select(p => int.Parse(p.Split(':')[1])).ToArray();
		for (int i = 0; i < 5; i++) Assert.InRange(counts[i], 5100, 6000);
		Assert.InRange(counts[5], 2450, 3100);
	}
}
