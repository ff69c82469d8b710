// The host: stands in for the Unity player. It plays the game's levels on the engine stand-in, reading the build order
// from Resources/Levels.txt and each level's start objects from Resources/Levels/<Name>.json, and takes the commands of
// DESIGN.md on standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the game from commands: a background thread queues standard-input lines, and the main loop
/// runs one command, then plays 0.2 seconds of frames. With no command waiting, it plays a single
/// frame of at least 0.02 seconds. When input ends it plays one more second and stops. Frame
/// releases keys from key or hold once their time has passed, so key lasts one frame.
/// </summary>
static class Program
{
	const float FrameTime = 0.02f;
	static readonly List<KeyValuePair<string, double>> held = new List<KeyValuePair<string, double>>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double last;

	static int Main(string[] args)
	{
		Engine.Levels = File.ReadAllLines(Path.Combine(UnityEngine.Resources.Root, "Levels.txt")).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
		Engine.LevelLoader = (index, name) =>
		{
			Console.WriteLine("== Level " + name + " ==");
			string file = Path.Combine(UnityEngine.Resources.Root, "Levels", name + ".json");
			if (File.Exists(file)) PrefabData.BuildLevel(file);
		};
		int start = 0;
		if (args.Length > 0)
		{
			start = Engine.Levels.IndexOf(args[0]);
			if (start < 0) { Console.Error.WriteLine("no level named " + args[0] + " in Resources/Levels.txt"); return 1; }
		}
		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line); commands.CompleteAdding(); }) { IsBackground = true }.Start();
		last = clock.Elapsed.TotalSeconds;
		Engine.LoadLevelNow(start);
		while (!Engine.QuitRequested)
		{
			string command;
			if (commands.TryTake(out command, 0)) { Run(command.Trim()); RunFor(0.2); continue; }
			if (commands.IsCompleted) { RunFor(1.0); break; }
			Frame();
		}
		Console.Out.Flush();
		return 0;
	}

	static void Frame()
	{
		double now = clock.Elapsed.TotalSeconds;
		double wait = last + FrameTime - now;
		if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		now = clock.Elapsed.TotalSeconds;
		float delta = (float)Math.Min(now - last, 0.1);
		last = now;
		Engine.Frame(delta);
		foreach (var h in held.ToArray()) if (now >= h.Value) { Input.KeyUp(h.Key); held.Remove(h); }
	}

	static void RunFor(double seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		while (!Engine.QuitRequested && clock.Elapsed.TotalSeconds < end) Frame();
	}

	static void Run(string command)
	{
		if (command.Length == 0 || command.StartsWith("#")) return;
		string[] parts = command.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "click":
				// click #N TEXT: the N-th control of that text
				int nth = 0;
				if (arg.StartsWith("#") && arg.IndexOf(' ') > 1 && int.TryParse(arg.Substring(1, arg.IndexOf(' ') - 1), out nth)) arg = arg.Substring(arg.IndexOf(' ') + 1);
				if (!GUI.Click(arg, nth)) Console.Error.WriteLine("host: nothing on screen to click named " + arg);
				break;
			case "type":
				string[] t = arg.Split(new[] { ' ' }, 2);
				GUI.Type(int.Parse(t[0]), t.Length > 1 ? t[1] : "");
				break;
			case "slide":
				string[] v = arg.Split(' ');
				GUI.Slide(int.Parse(v[0]), float.Parse(v[1], CultureInfo.InvariantCulture));
				break;
			case "key":
				Input.KeyDown(arg);
				held.Add(new KeyValuePair<string, double>(arg, 0));
				break;
			case "hold":
				int space = arg.LastIndexOf(' ');
				string key = arg.Substring(0, space);
				Input.KeyDown(key);
				held.Add(new KeyValuePair<string, double>(key, clock.Elapsed.TotalSeconds + double.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture)));
				break;
			case "pick":
				GameObject picked = Find(arg);
				if (picked == null) { Console.Error.WriteLine("host: no object named " + arg); break; }
				// All three mouse messages reach the object in the same frame with no collider or
				// pointer check. Unity sends them only for a collider under the pointer, as the
				// button goes down and later comes up.
				picked.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				picked.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				picked.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				break;
			case "mouse":
				string[] xy = arg.Split(' ');
				Input.Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			case "wait":
				RunFor(double.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "show":
				GameObject shown = Find(arg);
				if (shown == null) { Console.WriteLine("show: no object named " + arg); break; }
				Show(shown);
				break;
			default:
				Console.Error.WriteLine("host: unknown command " + parts[0]);
				break;
		}
	}

	static GameObject Find(string name)
	{
		return Engine.Scene().FirstOrDefault(g => g.name == name && g.active) ?? Engine.Scene().FirstOrDefault(g => g.name == name);
	}

	static bool Plain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3); }

	static void Show(GameObject g)
	{
		Console.WriteLine("[object] " + g.name + " active=" + g.active + " position=" + g.transform.position + " rotation=" + g.transform.eulerAngles);
		foreach (Component c in g.GetComponents(typeof(Component)))
		{
			if (c is Transform) continue;
			Console.WriteLine("  [" + c.GetType().Name + "]");
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object v = f.GetValue(c);
				string text = v is System.Collections.IList && !(v is string) ? "[" + string.Join(", ", ((System.Collections.IList)v).Cast<object>().Select(o => o == null ? "null" : o.ToString())) + "]" : (v == null ? "null" : v.ToString());
				Console.WriteLine("    " + f.Name + " = " + text);
			}
			// the game's own plain-valued properties too (health, state …), read in a guard: the inspector's debug view
			foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (p.DeclaringType.Assembly == typeof(Component).Assembly || p.GetMethod == null || p.GetIndexParameters().Length > 0) continue;
				if (!Plain(p.PropertyType)) continue;
				try { Console.WriteLine("    " + p.Name + " = " + p.GetValue(c)); } catch (Exception) { }
			}
			// and its own private plain-valued fields (a colour, a timer …), as the debug view lists them
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (f.DeclaringType.Assembly == typeof(Component).Assembly || f.Name.StartsWith("<")) continue;
				if (Plain(f.FieldType) || f.FieldType == typeof(Color))
					Console.WriteLine("    " + f.Name + " = " + f.GetValue(c));
			}
		}
	}
}
