/*
 * Parses a small command script into a list of runnable commands and runs them against a
 * Conversation. The nextToken property is a regex tokenizer over scriptText with a push-back
 * stack. ParseLines reads a statement keyword and hands off to a ParseX method, and each of those
 * ends by calling ParseOptIf to wrap the command in any trailing IF/AND and ONCE modifiers.
 * Conditions are also IScriptCommand objects, and their Run result is the truth value. Run
 * executes the list in order and stops at the first command that returns false, which END does
 * after stopping the conversation.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;
using UnityEngine;

namespace Dialogue
{
/// <summary>
/// The text is parsed once, in the public constructor. After that the object is an IScriptCommand
/// whose Run replays the parsed list against whatever Conversation it is given.
/// </summary>
public class ActionParser : IScriptCommand
{

	protected string scriptText;
	/// <summary>
	/// Parsed commands in script order. An entry may be null where a statement failed to parse, and
	/// Run skips such entries.
	/// </summary>
	protected ArrayList operands;

	/// <summary>
	/// Sets up only the tokenizer state. scriptText and operands stay null until a derived class
	/// assigns scriptText and calls ParseLines.
	/// </summary>
	protected	ActionParser ()
	{
		location = 0;
		discardedTokens = new Stack();
	}

	public		ActionParser (string textToParse)
	{
		location = 0;
		discardedTokens = new Stack();
		scriptText = textToParse;
		ParseLines ();
	}

	/// <summary>
	/// Character offset of the next unread character. It only moves forward: pushing a token back
	/// does not rewind it.
	/// </summary>
	private	int	location;
	/// <summary>
	/// Tokens handed back through the nextToken setter. They are popped, last pushed first, before
	/// any new text is read.
	/// </summary>
	private	Stack	discardedTokens;
	/// <summary>
	/// At the current offset only (\G), skips any run of whitespace and of // comments that end in
	/// a newline.
	/// </summary>
	private static Regex reSpace = new Regex("\\G(\\s+|//.*\n)+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
	/// <summary>
	/// Alternatives are tried left to right: a word starting with a letter or underscore, an
	/// integer followed by %, a $-prefixed name, a signed number, a number starting with a dot, a
	/// comma (later commas in a row are absorbed), and finally any other non-space run as an error.
	/// For example "30 %" gives Pct 30, "30" gives Num 30, "-.5" gives Num -0.5, and ", ," gives a
	/// single Comma.
	/// </summary>
	private static Regex reNonSpace = new Regex(@"\G((?<name>[A-Z_]\w*\b)|(?<pct>\d+)\s*%|\$\s*(?<card>\w+\b)|(?<number>[\-\+]?\d+(\.\d+)?)|(?<number2>[\-\+]?\.\d+)|(?<comma>,)(?:\s*,)*|(?<error>\S+))", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

	protected enum TokId {
		End, Set, Clear, Math, If, Not, Cmp, Pct, Id, Card, Num, Once,
		Animate, Emotion, Signal, Rewind, Statement, Comma, Error, Eof
	}

	/// <summary>
	/// A lexed token. Keyword and name tokens carry their text in stringval, and Pct and Num tokens
	/// carry their value in floatval. The string constructor sets floatval to -1 and the number
	/// constructor sets stringval to empty, and ToString uses these to decide which parts to print.
	/// </summary>
	protected struct Token
	{
		public	Token (TokId tok, string s)
		{
			id = tok;
			floatval = -1;
			stringval = s;
		}
		public	Token (TokId tok, float num )
		{
			id = tok;
			floatval = num;
			stringval = "";
		}

		public	override string ToString ()
		{
			return id + ((stringval != "") ? " \"" + stringval + '\"' : "") + ((floatval > -1) ? " " + floatval : "");
		}

		public	TokId	id;
		public	float	floatval;
		public	string	stringval;
	}

	/// <summary>
	/// Reading this property consumes a token. Assigning a token pushes it back, so the next read
	/// returns it again; this is how the parsers peek one token ahead.
	/// </summary>
	protected Token nextToken {
		get {
			// Pushed-back tokens come first, so no text is read while any are waiting.
			if (discardedTokens.Count > 0)
				return (Token) discardedTokens.Pop ();
			Match mt = reSpace.Match (scriptText, location);
			if (mt.Success)
				location += mt.Length;
			// Whitespace or comments that run to the end of the text produce Eof, never an error.
			if (location >= scriptText.Length)
				return new Token (TokId.Eof, "");
			mt = reNonSpace.Match (scriptText, location);
			if (mt.Success) {
				location += mt.Length;
				if (mt.Groups ["name"].Success) {
					string name = mt.Groups ["name"].Value;
					// Keyword matching is exact and case-sensitive, even though the regex ignores
					// case. A lowercase word such as set therefore becomes an Id token. AND and IF
					// share TokId.If, which lets conditions chain.
					switch (String.Intern (name)) {
					case "END":
						return new Token (TokId.End, name);
					case "NOT":
						return new Token (TokId.Not, name);
					case "AND":
					case "IF":
						return new Token (TokId.If, name);
					case "ONCE":
						return new Token (TokId.Once, name);
					case "ANIMATE":
						return new Token (TokId.Animate, name);
					case "EMOTION":
						return new Token (TokId.Emotion, name);
					case "SIGNAL":
						return new Token (TokId.Signal, name);
					case "REWIND":
						return new Token (TokId.Rewind, name);
					case "STATEMENT":
						return new Token (TokId.Statement, name);
					case "NE":
					case "LT":
					case "GT":
					case "LE":
					case "GE":
					case "EQ":
						return new Token (TokId.Cmp, name);
					case "SET":
						return new Token (TokId.Set, name);
					case "CLEAR":
						return new Token (TokId.Clear, name);
					case "SUB":
					case "MUL":
					case "DIV":
					case "ADD":
						return new Token (TokId.Math, name);
					}
					// Any word that is not a keyword is treated as a variable name.
					return new Token (TokId.Id, name);
				} else if (mt.Groups ["pct"].Success) {
					return new Token (TokId.Pct, Single.Parse (mt.Groups ["pct"].Value));
				} else if (mt.Groups ["card"].Success) {
					return new Token (TokId.Card, mt.Groups ["card"].Value);
				} else if (mt.Groups ["number"].Success) {
					return new Token (TokId.Num, Single.Parse (mt.Groups ["number"].Value, NumberFormatInfo.InvariantInfo));
				} else if (mt.Groups ["number2"].Success) {
					return new Token (TokId.Num, Single.Parse (mt.Groups ["number2"].Value, NumberFormatInfo.InvariantInfo));
				} else if (mt.Groups ["comma"].Success) {
					return new Token (TokId.Comma, mt.Groups ["comma"].Value);
				} else {
					return new Token (TokId.Error, "Unrecognised character sequence: \"" + mt.Groups ["error"].Value + '\"');
				}
			} else
				return new Token (TokId.Error, "Unrecognised character sequence: \"" + scriptText.Substring (location) + '\"');
		}
		set {
			discardedTokens.Push (value);
		}
	}

	/// <summary>
	/// Each statement must start with a command keyword. Anything else, or a tokenizer error, is
	/// logged and stops parsing, and the commands collected so far stay in operands.
	/// </summary>
	protected	void	ParseLines ()
	{
		// Starts a fresh list, so calling this again replaces the commands rather than adding to
		// them.
		operands = new ArrayList ();

		while (true) {
			Token tok = nextToken;
			switch (tok.id) {
			case TokId.End:
				// The ParseX methods return null after logging a syntax error. That null is still
				// added, and parsing carries on from the current offset.
				operands.Add (ParseEnd (tok));
				break;
			case TokId.Set:
				operands.Add (ParseSet (tok));
				break;
			case TokId.Animate:
				operands.Add (ParseAnimate (tok));
				break;
			case TokId.Emotion:
				operands.Add (ParseEmotion (tok));
				break;
			case TokId.Signal:
				operands.Add (ParseSignal (tok));
				break;
			case TokId.Rewind:
				operands.Add (ParseRewind (tok));
				break;
			case TokId.Statement:
				operands.Add (ParseStatement (tok));
				break;
			case TokId.Clear:
				operands.Add (ParseClear (tok));
				break;
			case TokId.Math:
				operands.Add (ParseMath (tok));
				break;
			// Reaching the end of the text is the normal way out of the loop.
			case TokId.Eof: {
                        string tmp = "";
                        foreach (IScriptCommand ex in operands)
                        {
                            tmp += ex + "\n";
                        }
                        return;
				}
			case TokId.Error:
				Debug.LogError ("Tokenizer error: " + tok.stringval);
				return;
			default:
				Debug.LogError ("Unexpected token: " + tok);
				return;
			}
		}
	}

	/// <summary>
	/// Reads one token to choose the form of the condition. A bare name tests the variable as a
	/// flag, a comparison keyword reads "var, value", NOT negates a nested condition, and a Pct
	/// token gives a random chance. Anything else is logged and gives null.
	/// </summary>
	protected	IScriptCommand	ParsePExpression (IScriptCommand command, Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Id:
			return ParsePFlag (command, tok);
		case TokId.Cmp:
			return ParsePCmp (command, tok);
		case TokId.Not:
			return ParsePNot (command, tok);
		case TokId.Pct:
			return ParsePPct (command, tok);
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: IF expression");
			return null;
		}
	}

	protected	IScriptCommand	ParsePFlag (IScriptCommand command, Token initialToken)
	{
		// A bare name is shorthand for "NE name, 0".
		return new P_CMP (initialToken.stringval, 0, "NE");
	}

	/// <summary>
	/// Expects a name, a comma and a value after the comparison keyword. A missing comma only
	/// warns, and the token read in its place is used as the value. A number or a $name compares
	/// with a constant, while a name compares with another variable.
	/// </summary>
	protected	IScriptCommand	ParsePCmp (IScriptCommand command, Token initialToken)
	{
		string cmp = initialToken.stringval;
		Token tok = nextToken;
		if (tok.id != TokId.Id) {
			Debug.LogError ("Unexpected token: " + tok + " Syntax: " + cmp + " var_name, value");
			return null;
		}
		Token tok2 = nextToken;
		if (tok2.id != TokId.Comma) {
			Debug.LogWarning ("Comma missing. Syntax: " + cmp + " var_name, value");
		} else {
			tok2 = nextToken;
		}
		switch (tok2.id) {
		case TokId.Num:
			return new P_CMP (tok.stringval, tok2.floatval, cmp);
		case TokId.Card:
                    return new P_CMP(tok.stringval, tok2.stringval, cmp);
		case TokId.Id:
			return new P_CMP_var (tok.stringval, tok2.stringval, cmp);
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok2.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok2 + " Syntax: " + cmp + " var_name, value");
			return null;
		}
	}

	protected	IScriptCommand	ParsePNot (IScriptCommand command, Token initialToken)
	{
		// The recursion allows NOT NOT x. If the inner condition fails to parse, the whole NOT is
		// null.
		IScriptCommand pred = ParsePExpression (command, initialToken);
		return (null == pred) ? null : new P_NOT (pred);
	}

	protected	IScriptCommand	ParsePPct (IScriptCommand command, Token initialToken)
	{
		return new P_PCT (initialToken.floatval);
	}

	/// <summary>
	/// Reads trailing modifiers left to right, and each one wraps what has been built so far, so
	/// the last modifier is outermost. SET x IF a AND b ONCE becomes ONCE(IF(IF(SET x, a), b)).
	/// Order matters. With X IF a ONCE, the ONCE flag is set even when a is false, so X can never
	/// run later. With X ONCE IF a, the condition is checked first and the flag is set only when a
	/// holds.
	/// </summary>
	protected	IScriptCommand	ParseOptIf (IScriptCommand command)
	{
		Token tok = nextToken;
		if (tok.id == TokId.If) {
			IScriptCommand pred = ParsePExpression (command, tok);
			// A condition that fails to parse drops the whole statement (null), not just the
			// condition.
			return (null == pred) ? null : ParseOptIf (new Cmd_IF (command, pred));
		} else if (tok.id == TokId.Once) {
			tok = nextToken;
			string varname;
			if (tok.id == TokId.Id)
				varname = tok.stringval;
			else {
				// Without a name, ONCE gets a generated key. The %ONCE% prefix cannot come from a
				// name token. The offset, already past the peeked token, separates ONCE sites
				// within this script, and the hash of the whole text separates scripts.
				nextToken = tok;
				varname = "%ONCE%" + location + '.' + System.Linq.Enumerable.Aggregate (scriptText, 0, (h, c) => h * 31 + c); // the same in every run, unlike string.GetHashCode
			}
			return ParseOptIf (new Cmd_ONCE (command, varname));
		} else {
			// No modifier follows, so the token is pushed back for ParseLines to read as the next
			// statement.
			nextToken = tok;
			return command;
		}
	}

	/// <summary>
	/// A $name argument gives a fixed animation. A bare name gives a command that reads the
	/// animation name from that variable each time it runs. EMOTION, SIGNAL, REWIND and STATEMENT
	/// below follow the same pattern.
	/// </summary>
	protected	IScriptCommand	ParseAnimate (Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Card:
                    return ParseOptIf(new Cmd_ANIMATE(tok.stringval));
		case TokId.Id:
			return ParseOptIf (new Cmd_ANIMATE_var (tok.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: ANIMATE $name or ANIMATE var_name");
			return null;
		}
	}

	protected	IScriptCommand	ParseEmotion (Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Card:
                    return ParseOptIf(new Cmd_EMOTION(tok.stringval));
		case TokId.Id:
			return ParseOptIf (new Cmd_EMOTION_var (tok.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: EMOTION $name or EMOTION var_name");
			return null;
		}
	}

	protected	IScriptCommand	ParseSignal (Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Card:
                    return ParseOptIf(new Cmd_SIGNAL(tok.stringval));
		case TokId.Id:
			return ParseOptIf (new Cmd_SIGNAL_var (tok.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: SIGNAL $name or SIGNAL var_name");
			return null;
		}
	}

	protected	IScriptCommand	ParseRewind (Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Card:
                    return ParseOptIf(new Cmd_REWIND(tok.stringval));
		case TokId.Id:
			return ParseOptIf (new Cmd_REWIND_var (tok.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: REWIND $name or REWIND var_name");
			return null;
		}
	}

	protected	IScriptCommand	ParseStatement (Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Card:
                    return ParseOptIf(new Cmd_STATEMENT(tok.stringval));
		case TokId.Id:
			return ParseOptIf (new Cmd_STATEMENT_var (tok.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: STATEMENT $name or STATEMENT var_name");
			return null;
		}
	}

	/// <summary>
	/// END takes no argument but can still carry IF and ONCE modifiers.
	/// </summary>
	protected	IScriptCommand	ParseEnd (Token initialToken)
	{
		return ParseOptIf (new Cmd_END ());
	}

	/// <summary>
	/// Numeric operands are folded into Cmd_ADD's multiply-add: ADD x, 5 is x*1+5, SUB x, 5 is
	/// x*1-5, MUL x, 3 is x*3+0, and DIV x, 4 is x*0.25+0. A $name operand is not accepted and
	/// falls to the default error.
	/// </summary>
	protected	IScriptCommand	ParseMath (Token initialToken)
	{
		Token tok = nextToken;
		if (tok.id != TokId.Id) {
			Debug.LogError ("Unexpected token: " + tok + " Syntax: ADD var_name, value");
			return null;
		}
		Token tok2 = nextToken;
		if (tok2.id != TokId.Comma) {
			Debug.LogWarning ("Comma missing. Syntax: ADD var_name, value");
		} else {
			tok2 = nextToken;
		}
		switch (tok2.id) {
		case TokId.Id:
			// A variable operand defers the arithmetic to run time, so the keyword text is passed
			// along to choose the operation.
			return ParseOptIf (new Cmd_ADD_var (tok.stringval, tok2.stringval, initialToken.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok2.stringval);
			return null;
		case TokId.Num:
			switch (String.Intern (initialToken.stringval)) {
			case "ADD":
				return ParseOptIf (new Cmd_ADD (tok.stringval, 1, tok2.floatval));
			case "SUB":
				return ParseOptIf (new Cmd_ADD (tok.stringval, 1, -tok2.floatval));
			case "MUL":
				return ParseOptIf (new Cmd_ADD (tok.stringval, tok2.floatval, 0));
			case "DIV":
				// The reciprocal is computed in float, so DIV x, 0 gives an infinite multiplier
				// rather than an exception.
				return ParseOptIf (new Cmd_ADD (tok.stringval, 1 / tok2.floatval, 0));
			}
			// Math tokens are produced only for ADD, SUB, MUL and DIV, so this is reached only if
			// the keyword list and this switch disagree.
			Debug.LogError ("Internal error");
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok2 + " Syntax: " + initialToken.stringval + " var_name, value");
			return null;
		}
	}

	/// <summary>
	/// CLEAR x is stored as SET x to 0, which also re-arms a ONCE flag of that name.
	/// </summary>
	protected	IScriptCommand	ParseClear (Token initialToken)
	{
		Token tok = nextToken;
		switch (tok.id) {
		case TokId.Id:
			return ParseOptIf (new Cmd_SET (tok.stringval, 0F));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: CLEAR var_name");
			return null;
		}
	}

	/// <summary>
	/// Accepts "SET x" (sets x to 1), "SET x, y" (copies variable y), "SET x, 5" (a number) and
	/// "SET x, $name" (a string).
	/// </summary>
	protected	IScriptCommand	ParseSet (Token initialToken)
	{
		Token tok = nextToken;
		string varname = "";
		switch (tok.id) {
		case TokId.Id:
			varname = tok.stringval;
			break;
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: CLEAR var_name");
			return null;
		}
		tok = nextToken;
		if (tok.id != TokId.Comma) {
			nextToken = tok; // Desugar to SET varName, 1
			return ParseOptIf (new Cmd_SET (varname, 1F));
		}
		tok = nextToken;
		switch (tok.id) {
		case TokId.Id:
			return ParseOptIf (new Cmd_SET_var (varname, tok.stringval));
		case TokId.Num:
			return ParseOptIf (new Cmd_SET (varname, tok.floatval));
		case TokId.Card:
                    return ParseOptIf(new Cmd_SET(varname, tok.stringval));
		case TokId.Error:
			Debug.LogError ("Tokenizer error: " + tok.stringval);
			return null;
		default:
			Debug.LogError ("Unexpected token: " + tok + " Syntax: CLEAR var_name");
			return null;
		}
	}

	/// <summary>
	/// Runs the commands in order and returns false as soon as one does, so commands after an END
	/// that fires are skipped.
	/// </summary>
	public	bool	Run (Conversation state)
	{
		foreach (IScriptCommand cmd in this.operands) {
			if (null != cmd && !cmd.Run (state))
				return false;
		}

		return true;
	}

	public static void Test (string textToParse)
	{
		ActionParser ap = new ActionParser (textToParse);
		ap.ParseLines ();
	}

	public string originalText { get { return scriptText; } }
}

public class Cmd_END : IScriptCommand
{
	public	Cmd_END ()
	{
	}

	public	bool	Run (Conversation state)
	{
		state.agent.StopConversation ();
		// Returning false makes the enclosing Run stop, so the rest of the script does not run.
		return false;
	}

	public	override  string	ToString ()
	{
		return "END\n";
	}
}

/// <summary>
/// The numeric forms of all four math keywords share this command. It computes the new value as old
/// * mulValue + addValue; for example, with x = 10, MUL x, 3 gives 10*3+0 = 30.
/// </summary>
public class Cmd_ADD : IScriptCommand
{
	private	string	varName;
	private	float	addValue;
	private	float	mulValue;

	public	Cmd_ADD (string n, float mul, float add)
	{
		varName = n;
		addValue = add;
		mulValue = mul;
	}

	public	bool	Run (Conversation state)
	{
		// A current value that is not a float, such as a string, is first reset to 0, so the
		// arithmetic starts from 0.
		if (!(state.variables [varName] is float))
			state.AssignVariable (varName, 0F);
		state.AssignVariable (varName, (float)(state.variables [varName]) * mulValue + addValue);
		return true;
	}

	public	override  string	ToString ()
	{
		return "MULADD " + varName + ", " + mulValue.ToString () + ", " + addValue.ToString () + " // constant\n";
	}
}

/// <summary>
/// Arithmetic between two variables, with the operation chosen by the keyword text each time it
/// runs.
/// </summary>
public class Cmd_ADD_var : IScriptCommand
{
	private	string	varName;
	private	string	varName2;
	private	string	operation;

	public	Cmd_ADD_var (string n, string v, string op)
	{
		varName = n;
		varName2 = v;
		operation = op;
	}

	public	bool	Run (Conversation state)
	{
		if (!(state.variables [varName] is float))
			state.AssignVariable (varName, 0F);
		// If the source variable does not hold a float, the target is set to 0 whatever the
		// operation.
		if (state.variables [varName2] is float) {
			switch (String.Intern (operation)) {
			case "MUL":
                                state.AssignVariable(varName, (float)state.variables[varName] * (float)state.variables[varName2]);
				break;
			case "DIV":
                                // Float division: with x = 6 and y = 3 the result is 2, and y = 0
                                // gives infinity or NaN rather than an exception.
                                state.AssignVariable(varName, (float)state.variables[varName] / (float)state.variables[varName2]);
				break;
			case "SUB":
                                state.AssignVariable(varName, (float)state.variables[varName] - (float)state.variables[varName2]);
				break;
			// ADD reaches this default branch.
			default:
                                state.AssignVariable(varName, (float)state.variables[varName] + (float)state.variables[varName2]);
				break;
			}
		} else {
			state.AssignVariable (varName, 0F);
		}
		return true;
	}

	public	override  string	ToString ()
	{
		return operation + " " + varName + ", " + varName2 + " // " + operation +" variable\n";
	}
}

/// <summary>
/// The parser passes either a float or a string as the value. ToString prints a string value with a
/// $ prefix.
/// </summary>
public class Cmd_SET : IScriptCommand
{
	private	string	varName;
	private	object	value;

	public	Cmd_SET (string n, object v)
	{
		varName = n;
		value = v;
	}

	public	bool	Run (Conversation state)
	{
		state.AssignVariable (varName, value);
		return true;
	}

	public	override  string	ToString ()
	{
		return "SET " + varName + ", " + ((value is string) ? ("$" + value) : value) + " // SET constant\n";
	}
}

/// <summary>
/// Copies whatever var2 holds, of any type, into varName.
/// </summary>
public class Cmd_SET_var : IScriptCommand
{
	private	string	varName;
	private	string	varName2;

	public	Cmd_SET_var (string n, string v)
	{
		varName = n;
		varName2 = v;
	}

	public	bool	Run (Conversation state)
	{
		state.AssignVariable (varName, state.variables [varName2]);
		return true;
	}

	public	override  string	ToString ()
	{
		return "SET " + varName + ", " + varName2 + " // SET variable\n";
	}
}

public class Cmd_ANIMATE : IScriptCommand
{
	private	string	animation;

	public	Cmd_ANIMATE (string a)
	{
		animation = a;
	}

	public	bool	Run (Conversation state)
        {
                state.PlayAnimation(animation);
                return true;
	}

	public	override  string	ToString ()
	{
		return "ANIMATE $" + animation + " // ANIMATE constant\n";
	}
}

/// <summary>
/// The animation name is looked up each time this runs. If the variable does not hold a string, a
/// warning is logged and true is still returned, so the script continues.
/// </summary>
public class Cmd_ANIMATE_var : IScriptCommand
{
	private	string	varName;

	public	Cmd_ANIMATE_var (string v)
	{
		varName = v;
	}

	public	bool	Run (Conversation state)
	{
		string cardname = state.variables [varName] as string;
		if (cardname != null)
                    state.PlayAnimation(cardname);
		else
			Debug.LogWarning ("No animation name stored in variable '" + varName + "'. Did you mean ANIMATE $" + varName + " instead?");
		return true;
	}

	public	override  string	ToString ()
	{
		return "ANIMATE " + varName + " // ANIMATE variable\n";
	}
}

public class Cmd_EMOTION : IScriptCommand
{
	private	string	emotion;

	public	Cmd_EMOTION (string a)
	{
		emotion = a;
	}

	public	bool	Run (Conversation state)
	{
                state.PlayEmotion(emotion);
		return true;
	}

	public	override  string	ToString ()
	{
		return "EMOTION $" + emotion + " // EMOTION constant\n";
	}
}

public class Cmd_EMOTION_var : IScriptCommand
{
	private	string	varName;

	public	Cmd_EMOTION_var (string v)
	{
		varName = v;
	}

	/// <summary>
	/// Like Cmd_ANIMATE_var, a missing or non-string value only warns and lets the script continue.
	/// </summary>
	public	bool	Run (Conversation state)
	{
                string emotionname = state.variables[varName] as string;
		if (emotionname != null)
                    state.PlayEmotion(emotionname);
		else
			Debug.LogWarning ("No emotion name stored in variable '" + varName + "'. Did you mean EMOTION $" + varName + " instead?");
		return true;
	}

	public	override  string	ToString ()
	{
		return "EMOTION " + varName + " // EMOTION variable\n";
	}
}

public class Cmd_SIGNAL : IScriptCommand
{
	private	string	signalName;

	public	Cmd_SIGNAL (string e)
	{
		signalName = e;
	}

	public	bool	Run (Conversation state)
	{
		state.SendSignal (signalName);
		return true;
	}

	public	override  string	ToString ()
	{
		return "SIGNAL $" + signalName + " // SIGNAL constant\n";
	}
}

public class Cmd_SIGNAL_var : IScriptCommand
{
	private	string	varName;

	public	Cmd_SIGNAL_var (string v)
	{
		varName = v;
	}

	public	bool	Run (Conversation state)
	{
		// Like Cmd_ANIMATE_var, a missing or non-string value only warns and lets the script
		// continue.
		string eventname = state.variables [varName] as string;
		if (eventname != null) {
			state.SendSignal (eventname);
		} else {
			Debug.LogWarning ("No signal name stored in variable '" + varName + "'. Did you mean SIGNAL $" + varName + " instead?");
		}
		return true;
	}

	public	override  string	ToString ()
	{
		return "SIGNAL " + varName + " // SIGNAL variable\n";
	}
}

public class Cmd_REWIND_var : IScriptCommand
{
	private	string	varName;

	public	Cmd_REWIND_var (string v)
	{
		varName = v;
	}

	public	bool	Run (Conversation state)
	{
		// Like Cmd_ANIMATE_var, a missing or non-string value only warns and lets the script
		// continue.
		string topicname = state.variables [varName] as string;
		if (topicname != null) {
			state.RewindTopic (topicname);
		} else {
			Debug.LogWarning ("No topic name stored in variable '" + varName + "'. Did you mean REWIND $" + varName + " instead?");
		}
		return true;
	}

	public	override  string	ToString ()
	{
		return "REWIND " + varName + " // REWIND variable\n";
	}
}

public class Cmd_STATEMENT : IScriptCommand
{
	private string statement;

	public	Cmd_STATEMENT (string e)
	{
		statement = e;
	}

	public	bool	Run (Conversation state)
	{
		return true;
	}

	public	override  string	ToString ()
	{
		return "STATEMENT $" + statement + " // STATEMENT constant\n";
	}
}

public class Cmd_STATEMENT_var : IScriptCommand
{
	private string varName;

	public	Cmd_STATEMENT_var (string v)
	{
		varName = v;
	}

	public	bool	Run (Conversation state)
	{
		string statement = state.variables [varName] as string;
		if (statement != null) {
		} else {
			Debug.LogWarning ("No statement name stored in variable '" + varName + "'. Did you mean STATEMENT $" + varName + " instead?");
		}
		return true;
	}

	public	override  string	ToString ()
	{
		return "STATEMENT " + varName + " // STATEMENT variable\n";
	}
}

/// <summary>
/// Runs the wrapped command only while its flag variable is unset or zero, and sets the flag on
/// first use.
/// </summary>
public class Cmd_ONCE : IScriptCommand
{
	private	IScriptCommand	command;
	private	string	varName;

	public	Cmd_ONCE (IScriptCommand c, string v)
	{
		command = c;
		varName = v;
	}

	public	bool	Run (Conversation state)
	{
		// The command runs when the flag is absent or holds float 0. A string or any nonzero float
		// counts as already done, so CLEAR name (or SET name, 0) re-arms it.
		if (!state.variables.Contains (varName) || state.variables [varName] is float && (float)(state.variables [varName]) == (float)0) {
			// The flag is set before the wrapped command runs, so it stays set even if that
			// command is END or its own condition is false.
			state.AssignVariable (varName, 1F);
			return command.Run (state);
		} else {
			return true;
		}
	}

	public	override  string	ToString ()
	{
		return command + "\t\t\tONCE " + varName + '\n'; // Draw ONCE to the right
	}
}

/// <summary>
/// Runs the wrapped command only when the predicate's Run returns true.
/// </summary>
public class Cmd_IF : IScriptCommand
{
	IScriptCommand	command;
	IScriptCommand	predicate;

	/// <summary>
	/// Without a predicate, the wrapped command always runs.
	/// </summary>
	public	Cmd_IF (IScriptCommand c)
	{
		command = c;
		predicate = null;
	}

	public	Cmd_IF (IScriptCommand c, IScriptCommand p)
	{
		command = c;
		predicate = p;
	}

	public	bool	Run (Conversation state)
	{
		if (null == predicate || predicate.Run (state))
			return command.Run (state);
		// A false condition returns true, so it skips only this command and the script carries on.
		return true;
	}

	public	override  string	ToString ()
	{
		return command.ToString () + "\t\tIF " + predicate.ToString ();
	}
}

/// <summary>
/// Inverts the truth value of the wrapped condition.
/// </summary>
public class P_NOT : IScriptCommand
{
	IScriptCommand	predicate;

	public	P_NOT (IScriptCommand p)
	{
		predicate = p;
	}

	public	bool	Run (Conversation state)
	{
		return (!predicate.Run (state));
	}

	public	override  string	ToString ()
	{
		return "NOT " + predicate.ToString ();
	}
}

public class P_PCT : IScriptCommand
{
	private	float	chance;

	public	P_PCT (float c)
	{
		chance = c;
	}

	public	bool	Run (Conversation state)
	{
		// Random.value lies in [0, 1] inclusive, so 30% is true when the roll is at most 0.3. 100%
		// is always true, and 0% is true only on a roll of exactly 0.
		return UnityEngine.Random.value * 100 <= chance;
	}

	public	override  string	ToString ()
	{
		return chance + "%\n";
	}
}

}
