using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays levels on the engine stand-in the way stubs/Player does, without real-time pacing.</summary>
static class GameHost
{
	public static readonly List<string> Output = new List<string>();

	static GameHost()
	{
		// each test run starts without the settings and saves of an earlier one
		File.Delete("PlayerPrefs.txt");
		if (Directory.Exists("Storage")) Directory.Delete("Storage", true);
		Engine.Levels = File.ReadAllLines(Path.Combine(Resources.Root, "Levels.txt")).Where(l => l.Trim() != "").ToList();
		Engine.LevelLoader = (index, name) =>
		{
			Output.Add("== Level " + name + " ==");
			string file = Path.Combine(Resources.Root, "Levels", name + ".json");
			if (File.Exists(file)) PrefabData.BuildLevel(file);
		};
		GUI.ScreenChanged = lines => Output.AddRange(lines);
		Debug.Output = line => Output.Add(line);
	}

	public static void Start(string level)
	{
		Engine.Reset();
		CameraArea.enteredAreas.Clear(); // a fresh start: the game's static list would otherwise keep the areas entered in the last test
		Output.Clear();
		Engine.LoadLevelNow(Engine.Levels.IndexOf(level));
	}

	/// <summary>Engine.Reset destroys the storage engine a run keeps for good; forgetting its location makes Storage make a new one.</summary>
	public static void ForgetStorageEngine()
	{
		typeof(Storage).GetField("_location", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, StorageLocation.AUTO_DETECT);
	}

	public static void Run(float seconds)
	{
		for (int frame = Mathf.CeilToInt(seconds / 0.02f - 0.001f); frame > 0; frame--) Engine.Frame(0.02f);
	}

	public static bool Click(string text, int nth = 0)
	{
		bool found = GUI.Click(text, nth);
		Run(0.2f);
		return found;
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
