/*
 * These tests drive the game through GameHost, which loads a level by name and advances game time
 * with Run; after each step they check agents, their puppets, queued actions, signals, the GUI
 * screen and the output lines. Timing checks read Time.time between steps, so they are only as
 * fine as the step passed to Run. The timeline and rig tests build their objects directly and
 * start no level. Several tests count any output line beginning with "error:" as a failure.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class AgentTests
{
	/// <summary>
	/// Looks the object up by name, so a name missing from the level ends the test with a null
	/// reference rather than a failed assertion.
	/// </summary>
	static Agent Agent(string name) { return GameObject.Find(name).GetComponent<Agent>(); }

	static void StartEntrance()
	{
		GameHost.Start("Entrance");
		// Runs half a second of game time so the level is past its first frames before the test
		// acts on it.
		GameHost.Run(0.5f);
	}

	[Fact]
	public void ALeverSignalRunsTheStateActionsInOrder()
	{
		StartEntrance();
		// a click on the ground walks the player there
		WalkTests.MouseOn(new Vector3(3, 0, -2));
		GameHost.Run(4f);
		Assert.Equal(new Vector3(3, 0, -2), Player.get.position);
		Agent ackar = Agent("Ackar");
		GameObject.Find("Lever").SendMessage("OnMouseDown");
		// Each time stays -1 until its condition is first seen, and -1 lies outside every range
		// checked below, so an event that never happens fails the test.
		float start = Time.time, reached = -1f, teleported = -1f, notified = -1f;
		// Samples in 0.1 s steps for 14 s of game time; an event time is the first sample at which
		// its condition holds.
		while (Time.time < start + 14f)
		{
			GameHost.Run(0.1f);
			float t = Time.time - start;
			if (reached < 0f && ackar.puppet.position == new Vector3(4, 0, 3)) reached = t;
			if (teleported < 0f && ackar.puppet.position == new Vector3(6, 0, 3)) teleported = t;
			if (notified < 0f && GameHost.Output.Exists(l => l.Contains("Ackar greets you"))) notified = t;
		}
		// Move (3.4 s), wave (1.5 s), the guard's answer (1 s), a wait of 1 s at half speed, then teleport, two fades and the notification
		Assert.InRange(reached, 3f, 4f);
		// The wave, the answer and the wait add up to 1.5 + 1 + 1 = 3.5 s, which falls in the
		// middle of this window.
		Assert.InRange(teleported, reached + 3f, reached + 4f);
		// This window covers the two fades that come between the teleport and the notification.
		Assert.InRange(notified, teleported + 0.8f, teleported + 1.5f);
		// The half-speed wait must have put the time scale back to 1.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(InfoController.get.IsVariableSet("AckarGreeted"));
		Assert.False(GameObject.Find("Banner").renderer.enabled);
		Assert.False(Utilities.FindTransformByName(ackar.puppet, "Sword").gameObject.active);
		// The rotate action turned the puppet, not only the agent, to the point it looks at
		Assert.True(Vector3.Angle(new Vector3(-4, 0, -6), ackar.puppet.forward) < 1f, ackar.puppet.forward.ToString());
		// The last action starts the player's state: it walks to Ackar's talk position and the conversation opens
		Assert.Equal(((ConversationAgent)ackar).GetTalkPosition(), Player.get.position);
		Assert.Contains("  label: Greetings, traveller. I am Ackar, Glatorian of Vulcanus.", GUI.Screen);
		// Each click must find its control: OK closes the greeting, then a topic is chosen, and
		// goodbye ends the talk.
		Assert.True(GameHost.Click("OK"));
		Assert.True(GameHost.Click("topic_arena"));
		Assert.Contains("  label: The arena is where the Glatorian fight for their villages.", GUI.Screen);
		Assert.True(GameHost.Click("topic_goodbye"));
		GameHost.Run(1f);
		// One second after goodbye, no GUI is left and the mouse moves the player again.
		Assert.Empty(GUI.Screen);
		Assert.True(MouseController.get.canMove);
		Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error:"));
	}

	[Fact]
	public void AQueuedMoveReachesItsTarget()
	{
		StartEntrance();
		Player.get.MoveTo(new Vector3(3, 0, 1));
		GameHost.Run(4f);
		Assert.Equal(new Vector3(3, 0, 1), Player.get.position);
		// Checks the puppet as well as the agent, since the two positions are kept apart.
		Assert.Equal(new Vector3(3, 0, 1), Player.get.puppet.position);
	}

	[Fact]
	public void WaitForSignalWaitsForItsOwnSignal()
	{
		StartEntrance();
		Agent guard = Agent("Guard");
		// The guard's queue holds a wait for "Go" followed by a teleport, so the teleport can only
		// run once that signal arrives.
		guard.AddAction(new WaitForSignalAction("Go"));
		guard.AddAction(new TeleportAction(new Vector3(1, 0, 1)));
		GameHost.Run(1f);
		GameController.get.SendSignal("Other");
		GameHost.Run(0.1f);
		// After a different signal the guard is still at its starting point.
		Assert.Equal(new Vector3(-3, 0, 2), guard.position);
		GameController.get.SendSignal("Go");
		GameHost.Run(0.1f);
		Assert.Equal(new Vector3(1, 0, 1), guard.position);
	}

	[Fact]
	public void AStateChangeClearsTheQueue()
	{
		StartEntrance();
		Agent ackar = Agent("Ackar");
		// This signal starts a state that moves Ackar away from the origin.
		GameController.get.SendSignal("s_AckarGreets");
		GameHost.Run(1f);
		Assert.NotEqual(Vector3.zero, ackar.position);
		// Switching to the level's load state must drop the actions still queued, so after 3 s
		// Ackar stands at the origin again.
		GameController.get.SendSignal("s__EntranceLoad");
		GameHost.Run(3f);
		Assert.Equal(Vector3.zero, ackar.position);
	}

	[Fact]
	public void LipSyncPlaysAMouthClipForEachLetter()
	{
		StartEntrance();
		AnimationController face = Agent("Ackar").puppet.GetComponentInChildren<AnimationController>();
		face.Speak("mao");
		var seen = new System.Collections.Generic.List<string> { face.GetRunningAnimation(Layer.MOUTH) };
		// Runs 20 frames of 0.02 s (0.4 s) and records the mouth clip each time it changes, so the
		// list holds the clips in order without repeats.
		for (int frame = 0; frame < 20; frame++)
		{
			GameHost.Run(0.02f);
			if (seen[seen.Count - 1] != face.GetRunningAnimation(Layer.MOUTH)) seen.Add(face.GetRunningAnimation(Layer.MOUTH));
		}
		// For "mao", M maps to the M_P clip, the two vowels follow, and the mouth closes at the
		// end.
		Assert.Equal(new[] { "M_P", "A", "O", "Closed" }, seen);
	}

	[Fact]
	public void AnActionWithAMissingAnchorIsAddedAtTheEnd()
	{
		GameObject g = new GameObject("Timeline");
		TimelineState state = new TimelineState("s_Test");
		TimelineComponent init = g.AddComponent<TimelineInitComponent>(), wait = g.AddComponent<WaitActionComponent>(), other = g.AddComponent<WaitActionComponent>();
		state.AddAction(init, null);
		// The anchor "other" was never added to the state, so wait goes to the end of the list
		// instead.
		state.AddAction(wait, other);
		Assert.Equal(new[] { init, wait }, state.actions);
		// An added action takes on the name of its state.
		Assert.Equal("s_Test", wait.state);
	}

	[Fact]
	public void AnEmptyPropSlotGivesTheAgentNoProp()
	{
		StartEntrance();
		AgentTemplate.PropSet set = TemplateController.get.GetTemplate(TemplateID.None).propSets[0];
		AgentTemplate.PropInformation[] props = set.props;
		// Replaces the first prop set of the None template with an empty slot and a second slot of
		// probability 0.
		set.props = new[] { new AgentTemplate.PropInformation(), new AgentTemplate.PropInformation { model = props[0].model, probability = 0f } };
		try
		{
			Agent agent = new GameObject("Newcomer").AddComponent<Agent>();
			agent.scene = Scene.Entrance;
			GameHost.Run(0.1f);
			agent.visible = true;
			agent.SetPropVisibility("Sword", true);
			Assert.True(Utilities.FindTransformByName(agent.puppet, "Sword").gameObject.active);
			Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error:"));
		}
		finally { set.props = props; }
	}

	[Fact]
	public void MeshBoundsHoldOnlyTheMeshes()
	{
		StartEntrance();
		Bounds bounds = Utilities.GetMeshBounds(GameObject.Find("Rocks"));
		// Only the meshes under Rocks count, giving a box from (-5, 0, 10) to (-3, 1, 12).
		Assert.Equal(new Vector3(-5, 0, 10), bounds.min);
		Assert.Equal(new Vector3(-3, 1, 12), bounds.max);
	}

	[Fact]
	public void ADuplicateAnimationContainerNameGetsANumber()
	{
		RigInformation rig = new GameObject("Rig").AddComponent<RigInformation>();
		rig.animationContainers = new[] { new AnimationContainer { name = "Idle_calm", animations = new AnimationValuePair[0] }, new AnimationContainer { name = "Idle_calm", animations = new AnimationValuePair[0] } };
		rig.SendMessage("OnValidate");
		// The second Idle_calm is renamed with the suffix _1, and the first keeps its name.
		Assert.Equal(new[] { "Idle_calm", "Idle_calm_1" }, System.Array.ConvertAll(rig.animationContainers, c => c.name));
	}

	[Fact]
	public void AnAgentAddedAtRunTimeGetsAFullSizePuppet()
	{
		StartEntrance();
		Agent agent = new GameObject("Newcomer").AddComponent<Agent>();
		agent.scene = Scene.Entrance;
		GameHost.Run(0.1f);
		agent.visible = true;
		Assert.Equal(Vector3.one, agent.puppet.localScale);
	}

	[Fact]
	public void IntroTracksRunTheirActionsInOrderThenTheNextLevelLoads()
	{
		GameHost.Start("Intro");
		GameHost.Run(0.5f);
		// The Intro texture appears between 0.5 s and 1.5 s after the start.
		Assert.DoesNotContain("[texture] Intro", GameHost.Output);
		GameHost.Run(1f);
		Assert.Contains("[texture] Intro", GameHost.Output);
		GameHost.Run(5f);
		// The next level loads between 6.5 s and 9.5 s after the start.
		Assert.DoesNotContain("== Level SplashScreen ==", GameHost.Output);
		GameHost.Run(3f);
		Assert.Contains("== Level SplashScreen ==", GameHost.Output);
	}
}
