/*
 * Implements the script's comparison commands. Setting an operator code decides which sign of a
 * comparison result counts as a match and whether that outcome is inverted. Two values are then
 * compared by their own ordering when both have the same comparable type, and as strings
 * otherwise. P_CMP tests a named variable against a stored number or string. P_CMP_var tests two
 * named variables. Both read their values from the conversation's variable table each time Run is
 * called.
 */
using UnityEngine;
using System;

namespace Dialogue {
	public class P_CMP_base {
		protected int compareType;
		protected bool negate;
		/// <summary>
		/// Setting the operator also sets compareType and negate. The six codes share three signs:
		/// LE is stored as "not greater" and GE as "not less". An unknown code is logged and then
		/// acts as EQ.
		/// </summary>
		protected string oper {
			get {
				return m_Oper;
			}
			set {
				m_Oper = value;
				switch (value) {
				case "EQ":
					compareType = 0;
					negate = false;
					break;
				case "NE":
					compareType = 0;
					negate = true;
					break;
				case "LT":
					compareType = -1;
					negate = false;
					break;
				case "LE":
					compareType = 1;
					negate = true;
					break;
				case "GT":
					compareType = 1;
					negate = false;
					break;
				case "GE":
					compareType = -1;
					negate = true;
					break;
				default:
					Debug.LogError("Unknown comparison operator " + value);
					compareType = 0;
					negate = false;
					break;
				}
			}
		}
		private string m_Oper;

		/// <summary>
		/// Example: with LE, comparing 3f to 5f gives a negative CompareTo. Its sign of -1 differs
		/// from compareType 1, so the method returns negate, which is true.
		/// </summary>
		protected bool DoCompare(object val1, object val2) {
			// Just in case...
			if (val1 == null) val1 = 0f;	
			if (val2 == null) val2 = 0f;	

			int val = 0;
			try {
				// If the underlying types are the same, or comparable.
				if (null == val1 && null == val2) {
					val = 0;
				}
				else if (null == val1 || null == val2) {
					return !negate;
				}
				else if (val1 is IComparable && val1.GetType() == val2.GetType()) {
					val = ((IComparable)val1).CompareTo((IComparable)val2);
				}
				else {
					//	if object types differ, fallback to string comparison.
					val = val1.ToString().CompareTo(val2.ToString());
				}
			}
			catch (ArgumentException) {
				// When CompareTo rejects its argument, the comparison counts as a match unless the
				// operator is negated.
				Debug.LogError("THREW!");
				return !negate;
			}
			return (Math.Sign(val) == compareType) ? !negate : negate;
		}

	}

	public class P_CMP : P_CMP_base, IScriptCommand {
		private string varName;
		private object value;

		public P_CMP(string n, float v, string op) {
			varName = n;
			value = v;
			oper = op;
		}
		public P_CMP(string n, string v, string op) {
			varName = n;
			value = v;
			oper = op;
		}

		public bool Run(Conversation state) {
			// Pass the var's value and the saved value to be compared.
			return DoCompare(state.variables[varName], value);
		}

		public override string ToString() {
			// String operands are printed with a leading $ so they can be told apart from numbers.
			return string.Format("{0} {1}, {2}\n", oper, varName, (value is string) ? "$" + value.ToString() : value);
		}
	}

	public class P_CMP_var : P_CMP_base, IScriptCommand {
		private string varName;
		private string varName2;

		public P_CMP_var(string v1, string v2, string op) {
			varName = v1;
			varName2 = v2;
			oper = op;
		}

		public bool Run(Conversation state) {
			// Pass the values of both vars to be compared.
			return DoCompare(state.variables[varName], state.variables[varName2]);
		}

		public override string ToString() {
			return string.Format("{0} {1}, {2}\n", oper, varName, varName2);
		}
	}
}
