/*
 * Drives the dialogue system on the game host in two ways. One way starts a conversation by
 * clicking Ackar in the ConversationTest level, then clicks topic buttons and checks the trimmed
 * screen lines, the signals and the variables they set. The other way feeds condition and action
 * text straight to Condition and ActionParser, run against a Conversation built from empty strings
 * and null. Every helper reads and writes the one global table in InfoController.get.variables, so
 * a test that depends on variable values clears that table first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogue;
using UnityEngine;
using Xunit;

public class ConversationTests
{
	static Hashtable Vars { get { return InfoController.get.variables; } }
	/// <summary>
	/// Screen lines carry leading indentation, so each line is trimmed before it is compared; a
	/// test can then match on content alone.
	/// </summary>
	static bool Shown(string line) { return GUI.Screen.Any(l => l.Trim() == line); }
	/// <summary>
	/// The condition text keeps its leading IF keyword. The result is whatever Condition.Run
	/// returns for a fresh Conversation.
	/// </summary>
	static bool Holds(string condition) { return new Condition(condition).Run(new Conversation("", "", null)); }
	/// <summary>
	/// Parses and runs one or more actions separated by \n, then returns the variable's raw
	/// Hashtable value, which is null when the actions never created it.
	/// </summary>
	static object Run(string actions, string variable)
	{
		new ActionParser(actions).Run(new Conversation("", "", null));
		return Vars[variable];
	}

	/// <summary>Starts ConversationTest and clicks Ackar, whose click signal has the player talk to him.</summary>
	static ConversationAgent StartTalking(List<string> signals)
	{
		GameHost.Start("ConversationTest");
		// Clearing after the level load means topic conditions such as AckarAskedArena start
		// unset.
		InfoController.get.Clear();
		GameHost.Run(0.5f);
		// The handler is attached after the level has loaded, so it listens to the GameController
		// of this run.
		GameController.get.signalEvent += signals.Add;
		// Simulates the mouse click that starts the talk.
		GameObject.Find("Ackar").SendMessage("OnMouseDown");
		// Gives the player time to reach Ackar and the conversation time to open before any
		// assertion.
		GameHost.Run(1.5f);
		return GameObject.Find("Ackar").GetComponent<ConversationAgent>();
	}

	[Fact]
	public void APickOpensTheConversationATopicShowsItsLayerAndRunsItsActionsAndCloseEndsIt()
	{
		List<string> signals = new List<string>();
		StartTalking(signals);
		Assert.True(ConversationAgent.isTalking);
		Assert.Contains("s_AckarTalks", signals);
		// A camera position away from the origin shows that the conversation moved the camera.
		Assert.NotEqual(Vector3.zero, CameraController.get.position);
		Assert.True(Shown("label: Greetings, traveller. I am Ackar, Glatorian of Vulcanus."));
		Assert.True(Shown("[button] topic_sword | Ask about the sword"));
		// topic_fight stays hidden until the arena topic has set AckarAskedArena.
		Assert.False(Shown("[button] topic_fight | Ask for a fight"));

		// Click returns whether a button with that text was found on screen.
		Assert.True(GameHost.Click("topic_arena"));
		Assert.True(Shown("label: The arena is where the Glatorian fight for their villages."));
		Assert.True(InfoController.get.IsVariableSet("AckarAskedArena"));
		Assert.True(Shown("[button] topic_fight | Ask for a fight"));
		// The fight layer signals once and rewinds itself, so the topic stays
		GameHost.Click("topic_fight");
		GameHost.Click("topic_fight");
		Assert.Single(signals, "AckarFightAsked");
		Assert.True(Shown("[button] topic_fight | Ask for a fight"));

		// Cross is the close button. The 1.5 s that follow let the closing finish before isTalking
		// and the screen are checked.
		Assert.True(GameHost.Click("Cross"));
		GameHost.Run(1.5f);
		Assert.False(ConversationAgent.isTalking);
		Assert.Contains("s_AckarDone", signals);
		Assert.Empty(GUI.Screen);
	}

	[Fact]
	public void ALanguageChangeReloadsTheScript()
	{
		StartTalking(new List<string>());
		try
		{
			// currentLanguage is static, so the finally block restores English to keep later tests
			// from running in German.
			LocalizationController.currentLanguage = "German";
			// The German text appears for a click made after the switch, so the script is reloaded
			// between the language change and the topic.
			GameHost.Click("topic_sword");
			Assert.True(Shown("label: Dieses Schwert hat mir in vielen Kämpfen gedient."));
		}
		finally
		{
			LocalizationController.currentLanguage = "English";
		}
	}

	[Fact]
	public void AfterAnEmptyLineTheAgentListens()
	{
		ConversationAgent ackar = StartTalking(new List<string>());
		GameHost.Run(4f); // the introduction has been spoken
		// An empty line is spoken; once it has played, the body layer's animation must no longer
		// be Talk.
		ackar.Speak("");
		GameHost.Run(1.5f);
		Assert.NotEqual("Talk", ackar.puppet.GetComponentInChildren<AnimationController>().GetRunningAnimation(Layer.BODY));
	}

	[Fact]
	public void RewindStepsBackALayerAndEndStopsTheConversationAndTheRest()
	{
		List<string> signals = new List<string>();
		ConversationAgent ackar = StartTalking(signals);
		GameHost.Click("topic_arena");
		Assert.True(InfoController.get.IsVariableSet("AckarAskedArena"));
		// One click on the arena topic moved its layer to 1.
		Assert.Equal(1, ackar.GetLayer("arena"));
		// Two REWINDs from layer 1 end at 0, so the layer does not go below zero.
		new ActionParser("REWIND $arena\nREWIND $arena").Run(ackar.conversation);
		Assert.Equal(0, ackar.GetLayer("arena"));

		// END stops the script, so SIGNAL runs and SET after never does.
		new ActionParser("SIGNAL $Hello\nEND\nSET after").Run(ackar.conversation);
		Assert.Contains("Hello", signals);
		Assert.False(Vars.Contains("after"));
		GameHost.Run(1.5f);
		Assert.False(ConversationAgent.isTalking);
		Assert.Empty(GUI.Screen);
	}

	[Fact]
	public void EachConditionKindIsTrueAndFalse()
	{
		InfoController.get.Clear();
		// Numbers are stored as floats, which the numeric comparisons read.
		InfoController.get.SetVariable("a", 2f);
		InfoController.get.SetVariable("b", 3f);
		InfoController.get.SetVariable("who", "Ackar");
		Assert.True(Holds("IF a")); Assert.False(Holds("IF unset"));
		Assert.True(Holds("IF NOT unset")); Assert.False(Holds("IF NOT a"));
		Assert.True(Holds("IF a AND b")); Assert.False(Holds("IF a AND unset"));
		// The percentage form is random; only 100% and 0% are used because those two give the same
		// result every run.
		Assert.True(Holds("IF 100%")); Assert.False(Holds("IF 0%"));
		Assert.True(Holds("IF EQ a, 2")); Assert.False(Holds("IF EQ a, 3"));
		Assert.True(Holds("IF NE a, 3")); Assert.False(Holds("IF NE a, 2"));
		Assert.True(Holds("IF LT a, b")); Assert.False(Holds("IF LT b, a"));
		// GT accepts a literal with a fraction: b = 3 is greater than 2.5.
		Assert.True(Holds("IF GT b, 2.5")); Assert.False(Holds("IF GT a, 2"));
		Assert.True(Holds("IF LE a, 2")); Assert.False(Holds("IF LE b, 2"));
		Assert.True(Holds("IF GE a, 2")); Assert.False(Holds("IF GE a, b"));
		// $ marks a literal name rather than a variable name.
		Assert.True(Holds("IF EQ who, $Ackar")); Assert.False(Holds("IF EQ who, $Gresh"));
		// An unset variable (0) is not equal to a name, nor greater
		Assert.False(Holds("IF EQ unset, $Ackar")); Assert.True(Holds("IF NE unset, $Ackar")); Assert.False(Holds("IF GT unset, $Ackar"));

		// Several @…: predicates of a text must all hold
		Conversation state = new Conversation("", "", null);
		// Each "@…:" prefix is taken off as a predicate, so only "Both" remains as the text.
		ConditionalText both = new ConditionalText("@IF a: @IF NE who, $Gresh: Both");
		Assert.Equal("Both", both.text);
		Assert.True(both.PredicateIsTrue(state));
		Assert.False(new ConditionalText("@IF a: @IF unset: Both").PredicateIsTrue(state));
	}

	[Fact]
	public void SetClearAndMathChangeTheVariables()
	{
		InfoController.get.Clear();
		// SET without a value stores 1.
		Assert.Equal(1f, Run("SET x", "x"));
		Assert.Equal(4f, Run("SET x, 4", "x"));
		Assert.Equal("Ackar", Run("SET n, $Ackar", "n"));
		Assert.Equal(4f, Run("SET y, x", "y"));
		// CLEAR leaves the variable at 0 rather than removing it.
		Assert.Equal(0f, Run("CLEAR y", "y"));
		// ADD on an unset variable starts from 0: 0 + 2 = 2.
		Assert.Equal(2f, Run("ADD z, 2", "z"));
		// From x = 4: 4 + 5 = 9, then 9 − 3 = 6, 6 × 2 = 12, 12 / 4 = 3.
		Assert.Equal(9f, Run("ADD x, 5", "x"));
		Assert.Equal(6f, Run("SUB x, 3", "x"));
		Assert.Equal(12f, Run("MUL x, 2", "x"));
		Assert.Equal(3f, Run("DIV x, 4", "x"));
		// Trace: y = 2, then x = 3 + 2 = 5, 5 × 2 = 10, 10 − 2 = 8, 8 / 2 = 4, 4 + 2 = 6. The
		// second operand can be a variable.
		Assert.Equal(6f, Run("SET y, 2\nADD x, y\nMUL x, y\nSUB x, y\nDIV x, y\nADD x, y", "x"));
		// An IF suffix makes the action conditional. x is set, so w becomes 1; unset is not, so v
		// is never created.
		Assert.Equal(1f, Run("SET w IF x\nSET v IF unset", "w"));
		Assert.False(Vars.Contains("v"));
	}

	[Fact]
	public void OnceRunsOnceUnderANameThatIsTheSameInEveryRun()
	{
		InfoController.get.Clear();
		// The first ONCE has no name and gets an automatic one. The second records its run under
		// the variable seen.
		const string script = "ADD n, 1 ONCE\nADD m, 1 ONCE seen";
		Run(script, "n");
		// The same script runs a second time and neither ADD repeats, because each ONCE finds its
		// flag already set.
		Run(script, "n");
		Assert.Equal(1f, Vars["n"]);
		Assert.Equal(1f, Vars["m"]);
		Assert.Equal(1f, Vars["seen"]);
		// The automatic name: where the ONCE ends and a hash of the script that does not change between runs
		Assert.Equal(1f, Vars["%ONCE%17.-657735328"]);
	}

	/// <summary>
	/// Each parser logs its error while being constructed; nothing is run.
	/// </summary>
	[Fact]
	public void AMalformedLineGivesTheParsersError()
	{
		GameHost.Output.Clear();
		new ActionParser("SET 5");
		// The message goes on after the token, so only its start is matched.
		Assert.Contains(GameHost.Output, l => l.StartsWith("error: Unexpected token: Num 5"));
		new ActionParser("SET x IF 5");
		Assert.Contains("error: Unexpected token: Num 5 Syntax: IF expression", GameHost.Output);
		new Conversation("#TOPIC a\n#COLOR red", "", null);
		Assert.Contains("error: Unknow type (color) found in script line 2", GameHost.Output);
	}
}
