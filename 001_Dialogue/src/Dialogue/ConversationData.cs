/*
 * Holds the parsed pieces of a conversation script. ConditionalText removes "@...:" predicate
 * prefixes from its text and evaluates them against a Conversation. Topic and Layer extend it, and
 * TextElementWithTooltip holds a name, a text and conditional tooltips. Tooltips are stored in
 * arrays that grow by one entry per AddTooltip call and are joined with newlines when read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Dialogue {
	public class ConditionalText {
		protected string _text;
		protected Condition predicate;


		public ConditionalText(string t, Condition p) {
			_text = t;
			predicate = p;
		}

		public ConditionalText(string t)
			: this(t, null) {
			// Check for a predicate and extract it out...
			// Multiple predicates are allowed, they must be ANDed together to determine the true state.
			string predicateText = "";
			while (true) {
				Match m = reCondition.Match(_text);
				if (m.Success) {
					predicateText += m.Groups["condition"].Value + " ";
					// Replace with a count of 1 removes only the first occurrence, so each pass
					// strips exactly the prefix that was just read.
					_text = reCondition.Replace(_text, "", 1);
				}
				else
					break;
			}
			if (predicateText != "")
				predicate = new Condition(predicateText);
			else
				predicate = null;
		}

		private static Regex reCondition = new Regex(
			@"@(?<condition>[^:]*):\s*",
		RegexOptions.Singleline|RegexOptions.IgnoreCase|RegexOptions.ExplicitCapture);

		public string text {
			get {
				return _text;
			}
		}

		public string conditionText {
			get {
				// Rebuilds the prefix from the condition's own stored text rather than from the
				// stripped pieces.
				return ((predicate==null) ? "" : @"@"+predicate.originalText+": ");
			}
		}

		public bool PredicateIsTrue(Conversation state) {
			// Text without a predicate is always shown.
			return ((predicate == null) || predicate.Run(state));
		}

		public override string ToString() {
			return string.Format("{0} (condition: {1}) ", text, predicate);
		}
	}

	public class TextElementWithTooltip {

		public string _name;
		protected string _text = "";
		protected ConditionalText[] tooltips;

		public TextElementWithTooltip(string text) {

			// Parse the line for the ID and Text
			// build a Regex to pick off the ID and delineate the text
			Match m = reName.Match(text);
			if (m.Success) {
				_name = m.Groups["name"].Value;
				_text = m.Groups["text"].Value;
			}
			else {
				Debug.LogWarning("Couldn't parse TextElement", null);
			}

			tooltips = new ConditionalText[0];
		}

		private static Regex reName = new Regex(
			@"\G" +
			@"(?<name>[\w]+)\s*(?<text>[^#]*)\s*",
				RegexOptions.Singleline|RegexOptions.IgnoreCase|RegexOptions.ExplicitCapture);

		public string name  {
			get {
				return _name;
			}
		}

		public string text {
			get {
				return _text;
			}
		}

		public void AddTooltip(string text) {
			Array.Resize(ref tooltips, tooltips.Length+1);
			tooltips[tooltips.Length-1] = new ConditionalText(text);
		}

		public string GetTooltip(Conversation state) {
			string s = "";
			foreach (ConditionalText ct in tooltips) {
				if (ct.PredicateIsTrue(state)) {
					s += ((s!="")? "\n" : "") + ct.text;
				}
			}
			return s;
		}
		
		public string GetTooltip() {
			string s = "";
			foreach (ConditionalText ct in tooltips) {
				// Builds an empty Conversation with no agent for each tooltip. Its variables still
				// come from the shared InfoController table, so predicates see the current game
				// values.
				if (ct.PredicateIsTrue(new Conversation("","",null))) {
					s += ((s!="")? "\n" : "") + ct.text;
				}
			}
			return s;
		}
	}

	/// <summary>
	/// A layer carries its own conditional text, its tooltips, an optional alternate text and its
	/// parsed actions.
	/// </summary>
	public class Layer : ConditionalText {
		public ActionParser actions;
		public TextElementWithTooltip altText;

		/// <summary>
		/// The field initializer and the constructor both start the list out empty.
		/// </summary>
		protected ConditionalText[] tooltips = new ConditionalText[0];

		public Layer (string text) : base(text) {
			tooltips = new ConditionalText[0];
		}

		public void AddTooltip(string text) {
			Array.Resize(ref tooltips, tooltips.Length+1);
			tooltips[tooltips.Length-1] = new ConditionalText(text);
		}

		public string GetTooltip(Conversation state) {
			string s = "";
			foreach (ConditionalText ct in tooltips) {
				if (ct.PredicateIsTrue(state)) {
					s += ((s!="")? "\n" : "") + ct.text;
				}
			}
			return s;
		}


		public void SetActions(string actionCode) {
			actions = new ActionParser(actionCode);
		}

		public override string ToString() {
			string s = text + "\n\tTooltips:";
			foreach (ConditionalText ct in tooltips) {
				s += "\t\t"+ct.text;
			}
			return s;
		}
	}

	/// <summary>
	/// A topic's id is its text after predicates are stripped, so two topics that differ only in
	/// their conditions share one id.
	/// </summary>
	public class Topic: ConditionalText {

		public Texture2D icon;
		/// <summary>
		/// A null timestamp marks a topic that has none.
		/// </summary>
		public DateTime? timestamp;	// Allow it to be null
		public List<Layer> layers;

		public string name = "";

		public Topic(string text) : base(text) {
			layers = new List<Layer>();
		}
		public string id {
			get {
				return text;
			}
		}

		public void SetIcon(string texture) {
			// The texture is looked up by name through AssetController.
			icon = AssetController.get.GetTexture2DByName(texture);
		}

		public override string ToString() {
			string s = string.Format("Topic: <{0}>\n\tID: <{1}>\n\tIcon: <{2}>\n", text, id, ((icon != null)?icon.name:"Default"));
			foreach (Layer l in layers) {
				s += "\n\t\t" + l;
			}
			return s;
		}

		public class TimestampComparer: IComparer<Topic> {
			public int Compare(Topic x, Topic y) {
				// If either timestamp is null, the two topics are reported as equal.
				if ((x.timestamp != null) && (y.timestamp != null) && (x.timestamp < y.timestamp)) return -1;
				if ((x.timestamp != null) && (y.timestamp != null) && (x.timestamp > y.timestamp)) return 1;
				return 0;
			}
		} // timestampComparer	
	}

}
