/*
 * Builds a conversation from script text made of "#TYPE content" elements. Topics, layers,
 * introductions and tooltips are attached to whichever topic and layer were opened most recently.
 * Variables are not stored here: they are read from and written to the global InfoController
 * table, so every Conversation shares them. Signals and topic rewinds are forwarded to
 * GameController and to the agent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Dialogue {
	public class Conversation {
		public ConversationAgent agent;

		private Dictionary<string, Topic> _topics; // [t_id, t]
		private List<ConditionalText> _introductions;

		//	Constructor
		public Conversation(string scriptContent, string originalScriptContent, ConversationAgent agent) {
			_topics = new Dictionary<string, Topic>();
			_introductions = new List<ConditionalText>();
			this.agent = agent;
			ParseConversation(scriptContent, originalScriptContent);
		}

		/// <summary>
		/// Matches one element starting exactly at the current position. The type must start with a
		/// letter or underscore. The content runs up to the next '#', so content can never contain
		/// '#'.
		/// </summary>
		private static Regex reConversationElement = new Regex(
			@"\G" +
			@"(#(?<type>[A-Z_]\w*)\b\s*(?<content>[^#]*)\s*)",
		RegexOptions.Singleline|RegexOptions.IgnoreCase|RegexOptions.ExplicitCapture);

		public Hashtable variables {
			get {
				return InfoController.get.variables;
			}
		}
		
		public Dictionary<string, Topic> topics {
			get {
				return _topics;
			}
		}
		
		public void AssignVariable(string var, object value) {
			// Writes into the shared InfoController table, so the value is seen by every
			// conversation.
			variables[var] = value;
		}

		public void PlayAnimation(string name) {
			Debug.LogWarning("ANIMATION is not currently implemented", null);
		}


		public void PlayEmotion(string name) {
			Debug.LogWarning("EMOTION is not currently implemented", null);
		}



		public void SendSignal(string signal) {
			GameController.get.SendSignal (signal);
		}

		public void RewindTopic(string topicName) {
			// The agent may be null, for example when the conversation is built with a null agent.
			agent.RewindTopic(topicName);
		}

		/// <summary>
		/// Parses the conversation.
		/// </summary>
		protected void ParseConversation(string script, string originalScript) {
			Topic curTopic = null;
			Layer curLayer = null;

			// Walk through all the elements
			for(int pos = 0; pos < script.Length;) {
				Match m =  reConversationElement.Match(script, pos);
				if (m.Success) {
					pos += m.Length;

					if (m.Groups["type"].Success && m.Groups["content"].Success) {
						string type = m.Groups["type"].Value.ToLower();
						// Type names are matched case-insensitively. Tabs are removed from the
						// content before it is pruned.
						string content = Utilities.Prune(m.Groups["content"].Value.Replace("\t", ""));
						switch(type) {
						case "introduction":
							_introductions.Add(new ConditionalText(content));
							break;
						case "topic":
							curTopic = new Topic(content);
							// A topic whose id is already registered is logged and not added. It
							// still becomes curTopic, so the elements that follow attach to it.
							if (!_topics.ContainsKey(curTopic.id)) {
								_topics.Add(curTopic.id, curTopic);
							}
							else {
								Debug.LogWarning(string.Format("The topic ID [{0}] already exist", curTopic.id));
							}
							break;
						case "name":
							if (curTopic != null) {
								// An empty name marks a topic whose NAME has not been set yet.
								if (curTopic.name == "")
									curTopic.name = content;
								else
									Debug.LogError(string.Format("Duplicate NAME found for topic {0}", curTopic.id), null);
							}
							else
								Debug.LogError(string.Format("NAME found outside Topic", new object[0]), null);
							break;
						case "icon":
							if (curTopic != null) {
								if (curTopic.icon == null)
									curTopic.SetIcon(content);
								else
									Debug.LogError(string.Format("Duplicate ICON found for topic {0}", curTopic.id), null);
							}
							else
								Debug.LogError(string.Format("ICON found outside Topic", new object[0]), null);
							break;
						case "layer":
							// A LAYER that appears before any TOPIC is ignored without a message.
							if (curTopic != null) {
								curLayer = new Layer(content);
								curTopic.layers.Add(curLayer);
							}
							break;
						case "tooltip":
							if (curLayer != null) {
								// A tooltip goes to the layer's alternate text if that exists,
								// otherwise to the layer itself.
								if (curLayer.altText != null)
									curLayer.altText.AddTooltip(content);
								else
									curLayer.AddTooltip(content);
							}
							break;
						case "action":
							if (curLayer != null) {
								curLayer.SetActions(content);
							}
							break;
						case "alttext":
							if (curLayer != null) {
								if (curLayer.altText == null)
									curLayer.altText = new TextElementWithTooltip(content);
								else
									Debug.LogError(string.Format("Duplicate ALTTEXT found for layer in {0}", curTopic.id), null);
							}
							else
								Debug.LogError(string.Format("ALTTEXT found outside layer", new object[0]), null);
							break;
						default:
							Debug.LogError(string.Format("Unknow type ({0}) found in script line {1}", type, Utilities.LocationToLine(script, pos)));
							break;
						}
					}
				}
				else {
					Debug.LogError("reConversationElemet failed to match script");
					return;
				}
			}
		}

		/// <summary>
		/// Joins, with newlines, the texts of all introductions whose predicates pass, keeping
		/// script order. The result is empty if none pass.
		/// </summary>
		public string GetIntroduction() {
			string s = "";
			foreach(ConditionalText ct in _introductions) {
				if (ct.PredicateIsTrue(this))
					s += ((s!="")? "\n" : "") + ct.text;
			}
			return s;
		}

	}
}
