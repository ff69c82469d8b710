/*
 * Turns a condition string into parsed predicate expressions. The constructor stores the text and
 * parses it at once. For each If token, the parse loop hands the token to the inherited expression
 * parser and collects the result in operands. It stops at end of input.
 */
using UnityEngine;
using System.Collections;

namespace Dialogue {
	public class Condition: ActionParser {
		//	Constructor
		public Condition(string textToParse) {
			scriptText = textToParse;
			ParseConditions();
		}

		
		/////////////////////////////////////////////////
		//	Protected Parse Functions...
		/////////////////////////////////////////////////
		#region Parse functions
		///<summary>
		///Top-level parse...
		///@[<operand1>, ] [<operand2> ] <oper>: <condition> {: <condition> }
		///</summary>
		protected void ParseConditions() {
			ActionParser.Token token;
			// The list is rebuilt on every parse, so earlier operands are discarded.
			operands = new ArrayList();

			// CONDITION =>
			while (true) {
				token = nextToken;
				switch (token.id) {
				case ActionParser.TokId.Eof: // END!
					return;
				case ActionParser.TokId.Error: // ERROR!
					// Tokenizer errors and unexpected tokens are only logged. The loop keeps
					// reading until Eof.
					Debug.LogError("Tokenizer error: " + token.stringval);
					break;
				case ActionParser.TokId.If:
					operands.Add(ParsePExpression(null, token));
					break;
				default:
					Debug.LogError("Unexpected token: " + token);
					break;
				}
			}
		}
		#endregion
		#region Test Functions

		public override string ToString() {
			return scriptText;
		}
		#endregion
	}
}
