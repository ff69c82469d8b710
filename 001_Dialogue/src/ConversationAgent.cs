/*
 * Runs a topic-based conversation with one agent. StartConversation makes this agent the single
 * static current agent, opens a GUI block whose Draw callback renders the spoken text and a
 * scrollable row of topic buttons, and speaks the introduction. Each topic has a progress counter
 * in topicLayer; pressing a topic speaks its current layer's text, advances the counter, runs the
 * layer's actions and may change the camera angle, which is chosen from the conversation length.
 * StopConversation closes the block and restores mouse, camera and animation. Topic progress is
 * persisted through storageData, and the parsed Conversation is cached until ReloadConversation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dialogue;

//@cond Doxygen_Suppress
[AddComponentMenu("Agents/Agent (Topic Conversation)")]
//@endcond

/*! 
@headerfile ConversationAgent.h
@brief Extends Agent, a conversational agent.
*/
public class ConversationAgent : Agent
{

	/*! @name Integration Functions
	These functions are intended for integration with other systems e.g. the behavior scripting system. */
	//@{

	/*! @brief Returns TRUE if currently in conversation.
	 @return Returns @c TRUE if currently in conversation. */
	public static bool isTalking { get { return currentAgent != null; } }

	//@}

	/*! @name Conversation Properties
	Properties to assosiate a conversational agent with a Convoscript conversation file. */
	//@{

	/*! @brief The name of the conversational agent.
	 * @return The name of the conversational agent. */
	public string name;
	/*! @brief Conversation file with the dialogs and responses.
	 * @return Conversation file with the dialogs and responses. */
	public TextAsset conversationScript;
	/*! @brief Short description text file of the character.
	 * @return Short description text file of the character. */
	public TextAsset shortDescription;
	/*! @brief Icon of the conversational agent - displayed when the user selects a conversational agent.
	 * @return Icon of the conversational agent. */
	public Texture2D icon;
	/*! @brief The position that the conversational agent is facing. If a component is assigned to the position then this is ignored
	 * @return The position that the conversational agent is facing. */
	public Vector3 talkPosition;
	/*! @brief The container animation when the conversational agent is listening.
	 * @return The container animation when the conversational agent is listening. */
	public string listenAnimation;
	/*! @brief The container animation when the conversational agent is talking.
	 * @return The container animation when the conversational agent is talking. */
	public string talkAnimation;
	/*! @brief The state to switch to when starting a conversation.
	 * @return The state to switch to when starting a conversation. */
	public string startConversationState;
	/*! @brief The state to switch to when ending a conversation.
	 * @return The state to switch to when ending a conversation. */
	public string stopConversationState;

	//@}

	//VARIABLES

	private const int topicScrollSpeed = 500;

	/// <summary>
	/// Shared by all instances and read by isTalking; set in DoStartConversation and cleared in
	/// DoStopConversation.
	/// </summary>
	protected static ConversationAgent currentAgent;

	[HideInInspector]
	public ConversationCameraAngle[] cameraAngles = new ConversationCameraAngle[0];
	[HideInInspector]
	public int previewCamera;

	/// <summary>
	/// Maps a topic id to how many of its layers have been used; a missing key counts as zero.
	/// </summary>
	protected Hashtable topicLayer = new Hashtable();
	protected Conversation _conversation;
	/// <summary>
	/// Static, so one conversation block is tracked across all agents; StopConversation uses it to
	/// tell whether a conversation is open.
	/// </summary>
	static private GUIController.GUIBlock currentBlock;
	/// <summary>
	/// Count of topic presses since StartConversation; ShowNextCameraAngle uses it to pick the
	/// angle.
	/// </summary>
	protected int conversationLength;
	const int margin = 15;

	/*! @name Editor Interface
	These functions (and properties) will only work within the Unity Editor. */
	//@{

	public bool drawConversationPreview;

	//@}

	//! @cond INTERNAL

	protected Vector2 textScroll = new Vector2();
	protected Vector2 topicScroll = new Vector2();
	protected string currentText;
	protected float timelock;
	protected float conversationHeight;

	//! @endcond

	//PROPERTIES
	/*! @name Conversation Data
	These non-editor properties add an extra layer to the Convoscript files. */
	//@{

	/*! @brief Returns the conversation of the agent. */
	public Conversation conversation { get {
		// Built on first access from the localized script text plus the raw script text, then
		// cached; stays null when no script is assigned.
		if (_conversation == null && hasConversation) {
			_conversation = new Conversation(LocalizationController.get[this.conversationScript].text, conversationScript.text, this);
		}
		return _conversation;
	}}

	/*! @brief Returns whether or not there is a conversation attached. */
	public bool hasConversation { get { return this.conversationScript != null; } }

	/*! @brief Filetype that says whether or not any conversation topics have been used. */
	public bool hasUsedLayers {
		get {
			foreach(DictionaryEntry de in topicLayer) {
				int layer = (int)de.Value;
				if(layer > 0) return true;
			}
			return false;
		}
	}

	/*! @brief Returns a collection of the used topics, if any exists. */
	public List<Topic> usedTopics {
		get {
			List<Topic> _usedTopics = new List<Topic>();
			foreach(DictionaryEntry de in topicLayer) {
				string topicID = (string)de.Key;
				int layer = (int)de.Value;
				
				if(layer > 0) {
					_usedTopics.Add(this.conversation.topics[topicID]);
				}
			}
			// Sorted case-insensitively by name, with null topics placed last.
			_usedTopics.Sort(new TopicNameComparer());
			return _usedTopics;
		}
	}

	//@}

	public int GetLayer(string topicID)
	{
		// Topics never advanced report layer 0.
		if (topicLayer.ContainsKey(topicID)) {
			return (int) topicLayer[topicID];
		} else {
			return 0;
		}
	}

	public void PlayTalkAnimation()
	{
		// A container with the animation name takes precedence over a plain animation; if neither
		// exists, nothing plays.
		if (template.HasContainer(talkAnimation)) {
			PlayContainer(talkAnimation);
		} else if (template.HasAnimation(talkAnimation)) {
			BlendAnimation(talkAnimation);
		}
	}

	public void PlayListenAnimation()
	{
		if (template.HasContainer(listenAnimation)) {
			PlayContainer(listenAnimation);
		} else if (template.HasAnimation(listenAnimation)) {
			BlendAnimation(listenAnimation);
		}
	}

	public void AdvanceTopic(string topicID)
	{
		int topicLayer = 0;
		if (this.topicLayer.ContainsKey(topicID)) {
			topicLayer = (int) this.topicLayer[topicID];
		}
		// GetAvailableTopics hides the topic once this counter reaches its layer count.
		this.topicLayer[topicID] = topicLayer + 1;
		conversationLength += 1;

		ShowNextCameraAngle();
	}

	public void RewindTopic(string topicID)
	{
		int topicLayer = 0;
		if (this.topicLayer.ContainsKey(topicID)) {
			topicLayer = (int) this.topicLayer[topicID];
		}
		// Stops at zero, so the counter never goes negative.
		if (topicLayer > 0) this.topicLayer[topicID] = topicLayer - 1;
	}

	public void ReloadConversation()
	{
		// Only the cache is cleared; topicLayer progress is kept and applies to the re-parsed
		// script.
		_conversation = null;
	}

	public void StartConversation()
	{
		if(this.hasConversation) {
			// The block is opened before the static state is set, and conversationLength is reset
			// before the camera update scheduled through Invoke runs.
			currentBlock = GUIController.get.ShowBlock(Draw, 1);
			DoStartConversation();
			conversationLength = 0;
			Invoke("ShowNextCameraAngle", 0);
			currentText = conversation.GetIntroduction();
			Speak(currentText);

			// The signal is the state name with an s_ prefix.
			GameController.get.SendSignal("s_" + startConversationState);
		}
	}

	protected virtual void DoStartConversation()
	{
		ConversationAgent.currentAgent = this;
		MouseController.get.canMove = false;
	}

	public void StopConversation()
	{
		// currentBlock is static, so this closes whichever agent's block is open, then runs this
		// agent's cleanup.
		if(currentBlock != null) {
			GUIController.get.CloseBlock(currentBlock);
			DoStopConversation();

			CameraController.get.ClearSecondaryBehaviour();
			if(animationController) {
				animationController.StopSpeaking();
			}
			PlayDefaultAnimation();

			GameController.get.SendSignal("s_" + stopConversationState);
		} else {
			Debug.LogWarning(String.Format("Couldn't close conversation. CurrentBlock == null"));
		}
	}

	protected virtual void DoStopConversation()
	{
		MouseController.get.canMove = true;
		currentAgent = null;
		currentBlock = null;
		// Scroll positions and text are reset so the next conversation starts at the top.
		textScroll = Vector2.zero;
		topicScroll = Vector2.zero;
		currentText = "";
	}

	public override void Speak(string text)
	{
		// Without an animation controller nothing is spoken; otherwise the talk animation plays
		// until DoneSpeaking switches to the listen animation.
		if(animationController) {
			this.PlayTalkAnimation();

			animationController.Speak(text, DoneSpeaking);
		}
	}

	protected virtual void DoneSpeaking()
	{
		this.PlayListenAnimation();
	}

	public void UnlockAllConversation()
	{
		topicLayer.Clear();
		foreach (Topic topic in conversation.topics.Values) {
			// Sets every counter to its layer count, so no topic stays available and every topic
			// with layers counts as used.
			topicLayer[topic.id] = topic.layers.Count;
		}
	}

	protected void ShowNextCameraAngle()
	{
		// Angles are walked in order, and each enabled one is taken while totalTopics <=
		// conversationLength, adding 3 each time. Example: with three enabled angles and length 4,
		// the first is taken at 0 and the second at 3, and the third is skipped since 6 > 4, so
		// the second is used. If none is enabled, the first element is used.
		ConversationCameraAngle camA = this.cameraAngles[0];
		int totalTopics = 0;

		foreach(ConversationCameraAngle ca in this.cameraAngles) {
			if(ca.use == true && totalTopics <= this.conversationLength) {
				camA = ca;
				totalTopics += 3;
			}
		}


		// Head offsets from the models are added to world positions; the listener is the Player,
		// using the Skrall template's head.
		Vector3 talkPos = realPosition + Utilities.FindTransformByName(this.template.model, "Head").position;
		Vector3 listenPos = Player.get.realPosition + Utilities.FindTransformByName(TemplateController.get.GetTemplate(TemplateID.Skrall).model, "Head").position;
		// center interpolates along the head-to-head line from the listener (0) to the talker (1);
		// height then raises the focus.
		Vector3 focusPoint = listenPos + (talkPos - listenPos)*camA.center;
		Vector3 focusOffset = new Vector3(0, camA.height, 0);
		Vector3 focus = focusPoint + focusOffset;

		Matrix4x4 localMatrix = Matrix4x4.TRS(focus, Quaternion.LookRotation(listenPos - talkPos, Vector3.up), this.scale);
		// The spherical offset is in a frame facing from talker to listener, so azimuth is
		// measured from that line; mirror negates it to put the camera on the other side.
		Vector3 camPos = focus + localMatrix.MultiplyVector(Utilities.SphericalToVector3(camA.distance, camA.zenith, camA.azimuth * ((camA.mirror == false) ? 1 : -1)));
		Quaternion camRot = Quaternion.LookRotation(focus - camPos, Vector3.up);
		CameraController.get.SetSecondaryBehaviour(new ShowAngle(camPos, camRot, camA.fov));
	}

	//! @cond INTERNAL

	public override void DrawPreview (Vector3 position, float rotation, bool forcePosition, bool forceRotation)
	{
		base.DrawPreview (position, rotation, forcePosition, forceRotation);
		// Snaps the preview position onto the height mesh of the agent's scene.
		position.y = HeightFinder.get.GetMesh(this.scene).GetNodeFromPosition(position).GetHeight(position);

		if (scene != Scene.None && drawConversationPreview) {

			Matrix4x4 localMatrix = Matrix4x4.TRS (position, Quaternion.AngleAxis (rotation * Mathf.Rad2Deg, Vector3.up), scale);
			// talkPosition is local to the agent, so it goes through the preview transform before
			// being snapped to the ground.
			Vector3 talkPos = localMatrix.MultiplyPoint3x4(talkPosition);
			talkPos.y = HeightFinder.get.GetMesh(this.scene).GetNodeFromPosition(talkPos).GetHeight(talkPos);

			Mesh skrallMesh = null;
			Transform t = TemplateController.get.GetTemplate(TemplateID.Skrall).model;
			if(t) {
				skrallMesh = Utilities.GetLargestMesh(t.gameObject);
			}
			if(skrallMesh != null) {
				Quaternion rot = Quaternion.LookRotation(position - talkPos, Vector3.up);
				Graphics.DrawMeshNow(skrallMesh, talkPos, rot);
				// Raised by half the mesh height so the box rests on the ground instead of being
				// centred on the feet.
				GizmoUtilities.DrawCube(talkPos + new Vector3(0, skrallMesh.bounds.size.y/2, 0), skrallMesh.bounds.size, new object[]{Color.green*2, 0.3f, rot});
				GizmoUtilities.DrawWireCube(talkPos + new Vector3(0, skrallMesh.bounds.size.y/2, 0), skrallMesh.bounds.size, new object[]{Color.black, 0.8f, rot});
			} else {
				GizmoUtilities.DrawSphere(localMatrix.MultiplyPoint3x4(talkPosition), 0.1f, new object[]{Color.green});
			}


			// Only previews when previewCamera indexes an existing angle; it repeats the
			// ShowNextCameraAngle math in preview space.
			if(previewCamera >= 0 && previewCamera < this.cameraAngles.Length) {
				
				Vector3 talkPos2 = position + Utilities.FindTransformByName(this.template.model, "Head").position;
				// The listener's head offset is added to the local talk position before the whole
				// point is transformed.
				Vector3 listenPos2 = talkPosition + Utilities.FindTransformByName(TemplateController.get.GetTemplate(TemplateID.Skrall).model, "Head").position;
				listenPos2 = localMatrix.MultiplyPoint(listenPos2);
				ConversationCameraAngle camA = cameraAngles[previewCamera];
				Vector3 focusPoint = listenPos2 + (talkPos2 - listenPos2)*camA.center;
				Vector3 focusOffset = new Vector3(0, camA.height, 0);
				Vector3 focus = focusPoint + focusOffset;

				localMatrix = Matrix4x4.TRS(focus, Quaternion.LookRotation(listenPos2 - talkPos2, Vector3.up), this.scale);
				Vector3 camPos = focus + localMatrix.MultiplyVector(Utilities.SphericalToVector3(camA.distance, camA.zenith, camA.azimuth * ((camA.mirror == false) ? 1 : -1)));
				Quaternion camRot = Quaternion.LookRotation(focus - camPos, Vector3.up);
				CameraController.get.Preview(camPos, camRot, camA.fov);
				GizmoUtilities.DrawSphere(camPos, 0.1f, new object[]{});
				GizmoUtilities.DrawLine(camPos, focus, new object[]{});
				GizmoUtilities.DrawLine(listenPos2, talkPos2, new object[]{Color.grey});
			}

		}
	}

	//! @endcond

	//METHODS
	/*! @name Positioning Methods
	These methods are useful when positioning agents. */
	//@{

	/*! @brief Returns the given point relative to the position of the conversational agent. */
	public Vector3 GetTalkPosition()
	{
		return TransformPoint(this.talkPosition);
	}

	//@}

	//! @cond INTERNAL

	public void OnValidate() {
		// Adds the companion component whenever the inspector validates this one, unless it is
		// already present.
		if (GetComponent(typeof(ConversationCameraAngleHack)) == null) {
			gameObject.AddComponent(typeof(ConversationCameraAngleHack));
		}
	}

	public MouseCursor GetCursor()
	{
		return MouseCursor.TALK;
	}

	protected virtual bool drawTopics { get { return true; } }
	protected virtual bool drawCloseButton { get { return true; } }

	protected virtual void Draw(GUIController.GUIBlock block)
	{
		Rect arect = CameraController.get.screenRect;

		GUIStyle iconButton = new GUIStyle (Styles.get.iconButton);
		GUIStyle blackBackground = new GUIStyle (Styles.get.blackBackground);
		GUIStyle seperatorLine = new GUIStyle (Styles.get.seperatorLine);
		GUIStyle padStyle = new GUIStyle (GUI.skin.label);

		padStyle.normal.textColor = new Color (0.9019608f, 0.9019608f, 0.9019608f, 1f);
		// Height of one label line; the text area below is four lines tall plus padding.
		float textHeight = GUI.skin.label.CalcHeight (new GUIContent ("X"), 0);

		GUI.BeginGroup(arect);

		float buttonHeight = 0f;
		foreach(Topic topic in this.conversation.topics.Values) {
			if(topic.icon != null) {
				GUIContent content = new GUIContent(topic.icon);
				Vector2 ss = iconButton.CalcSize(content);
				buttonHeight = Mathf.Max(buttonHeight, ss.y);
			}
		}
		// The tallest topic icon sets the button height; it falls back to 64 when no topic has an
		// icon.
		buttonHeight = buttonHeight > 0 ? buttonHeight : 64f;

	    float scrollBarHeight = GUI.skin.horizontalScrollbar.fixedHeight;

		// The bottom bar holds the buttons, a margin above and below them, and the horizontal
		// scrollbar.
		float bottomHeight = buttonHeight + margin*2 + scrollBarHeight;
		Rect bottombar = new Rect(0, arect.height - bottomHeight, arect.width, bottomHeight);

		float textAreaHeight = textHeight * 4 + blackBackground.padding.top + blackBackground.padding.bottom;
		Rect textArea = new Rect(0, arect.height - textAreaHeight - bottomHeight - 1, arect.width, textAreaHeight);
		this.conversationHeight = arect.height - textAreaHeight - bottomHeight - 1;

		// Fills the gap between the text area and the bottom bar, which the minus one above makes
		// exactly one pixel high.
		Rect seperatorCrap = new Rect(0, textArea.y + textArea.height, arect.width, arect.height - textArea.y - textArea.height - bottombar.height);
		GUI.Box(seperatorCrap, "", seperatorLine);

		// Conversation
		GUILayout.BeginArea(textArea, blackBackground);
			GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtilities.ApplyMouseScroll(ref textScroll);
				textScroll = GUILayout.BeginScrollView(textScroll, GUILayout.Width(720));
						GUILayout.Label(currentText, GUIUtilities.SetStretchWidthHeight(padStyle, true, false));
				GUILayout.EndScrollView();
				GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// Topics	
		GUILayout.BeginArea(bottombar, blackBackground);
			GUILayout.BeginHorizontal();
				float arrowButtonWidth = iconButton.CalcSize(new GUIContent(AssetController.get.GetTexture2DByName("arrow_left"))).x;
				// Leaves room for both arrow buttons plus the four 5-pixel spaces around them.
				float arrowWidth = 2*arrowButtonWidth + 20f;
						GUILayout.Space(5f);
						if (GUIUtilities.VerticalCentered(GUIElementType.REPEAT_BUTTON, new GUIContent(AssetController.get.GetTexture2DByName("arrow_left")))) {
							// While the button is held, topics scroll at topicScrollSpeed pixels
							// per second.
							topicScroll.x -= topicScrollSpeed*Time.deltaTime;
						}
						GUILayout.Space(5f);
						topicScroll = GUILayout.BeginScrollView(topicScroll, GUILayout.Width(bottombar.width - arrowWidth));
							GUILayout.BeginHorizontal();
							if (drawTopics) {
								foreach (Topic topic in GetAvailableTopics()) {
									// main topic
									int pendingLayer = GetLayer (topic.id);
									// The counter indexes the next unused layer, and
									// GetAvailableTopics only yields topics whose counter is below
									// their layer count.
									Dialogue.Layer currentLayer = topic.layers [pendingLayer];
									GUIContent content = new GUIContent (topic.icon, currentLayer.GetTooltip (conversation));
									Vector2 size = iconButton.CalcSize (content);
									size = new Vector2 (size.x < buttonHeight ? buttonHeight : size.x, buttonHeight);
									

									// row with number
									GUILayout.Space (15.0f);


									GUILayout.BeginVertical ();
										GUILayout.FlexibleSpace ();
										GUILayout.BeginHorizontal ();
											// The button is disabled when the layer predicate
											// fails; GUI.enabled is reset afterwards so later
											// controls stay enabled.
											GUI.enabled = currentLayer.PredicateIsTrue (conversation);
											if (GUIUtilities.Button (content, iconButton, GUILayout.Width (size.x), GUILayout.Height (size.y))) {
												TopicPressed (topic, currentLayer);
											}
											GUI.enabled = true;
											// The badge shows the remaining layers including the
											// current one, so 3 layers with a counter of 1 shows
											// 2.
											int numberOfLayers = topic.layers.Count - pendingLayer;
											GUIContent layerCountContent = new GUIContent (numberOfLayers <= 0 ? "" : numberOfLayers.ToString ());					
											Vector2 newsize = GUIUtilities.SetWordWrap (GUI.skin.label, false).CalcSize (layerCountContent);

											// The negative left padding pulls the count back over
											// the button's right edge, and the top padding drops
											// it to the button's lower edge, 5 pixels up.
											GUILayout.Label (layerCountContent,GUIUtilities.SetPadding (
												GUIUtilities.SetWordWrap (GUI.skin.label, false),
												new Vector4 (-newsize.x - 13, 0, size.y - newsize.y - 5, 0)));
									GUILayout.EndHorizontal ();
									GUILayout.FlexibleSpace ();
									GUILayout.EndVertical();
									
									GUILayout.Space(20f);
								}
							}
							if (drawCloseButton)
								DrawCloseButton (iconButton, buttonHeight);

							GUILayout.Space(15);
							GUILayout.FlexibleSpace();
							GUILayout.EndHorizontal();
						GUILayout.EndScrollView();

					GUILayout.Space(5f);
					if(GUIUtilities.VerticalCentered(GUIElementType.REPEAT_BUTTON, new GUIContent(AssetController.get.GetTexture2DByName("arrow_right")))) {
						topicScroll.x += topicScrollSpeed*Time.deltaTime;
					}
					GUILayout.Space(5f);
				GUILayout.EndHorizontal();
			GUILayout.EndArea();

			GUI.EndGroup();
	}

	protected List<Topic> GetAvailableTopics()
	{
		List<Topic> availableTopics = new List<Topic>();
		foreach(Topic topic in this.conversation.topics.Values) {
			// A topic is available when its predicate holds and at least one layer remains unused.
			if(topic.PredicateIsTrue(conversation) && topic.layers.Count > GetLayer(topic.id)) {
				// A topic is stamped the first time it becomes available, so sorting by timestamp
				// keeps the order in which topics appeared.
				topic.timestamp = topic.timestamp == null ? DateTime.Now : topic.timestamp;
				availableTopics.Add(topic);
			}
		}
		availableTopics.Sort(new Topic.TimestampComparer());
		return availableTopics;
	}

	protected void TopicPressed(Topic topic, Dialogue.Layer layer)
	{
		// The layer text is taken before AdvanceTopic moves the counter on to the next layer.
		currentText = layer.text;
		textScroll = Vector2.zero;
		Speak(currentText);
		AdvanceTopic(topic.id);
		// Locks for 0.03 seconds per character, so 200 characters give 6 seconds.
		SetTimelock(currentText.Length * 0.03f);

		DoTopicPressed(topic, layer);
	
		// Actions run last, after the counter has advanced and the subclass hook has run.
		if (layer.actions != null) {
			layer.actions.Run (conversation);
		}
	}

	protected virtual void DoTopicPressed(Topic topic, Dialogue.Layer layer)
	{
	}

	protected virtual void DrawCloseButton(GUIStyle style, float buttonHeight)
	{
		GUIContent content = new GUIContent(AssetController.get.GetTexture2DByName("Cross"), Local.STR["ExitConversation"]);
		Vector2 sizetest = style.CalcSize(content);
		sizetest = new Vector2(sizetest.x < buttonHeight ? buttonHeight : sizetest.x, buttonHeight);
		
			GUILayout.Space(15.0f);
				GUILayout.BeginVertical();
					GUILayout.FlexibleSpace();
						if (GUIUtilities.Button(content, style, GUILayout.Width(sizetest.x), GUILayout.Height(sizetest.y))) {
							StopConversation();
						}
					GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
			GUILayout.Space(15);
	}

	private void SetTimelock(float time)
	{
		timelock = time;
		// Stopping by name first restarts the countdown instead of running two at once.
		StopCoroutine("TimelockCountdown");
		StartCoroutine("TimelockCountdown");
	}
	
	private IEnumerator TimelockCountdown()
	{
		// Decrements once per frame; after each yield it clamps at zero and ends.
		while (true) {
			timelock -= Time.deltaTime;
			yield return 0;
			if (timelock <= 0) {
				timelock = 0;
				yield break;
			}
		}
	}
	
					public class TopicNameComparer : IComparer<Topic> {
						public TopicNameComparer()  {}
						public int Compare(Topic x, Topic y) {
							// Null topics sort after non-null ones.
							if(x == null) return 1;
							if(y == null) return -1;
							                  
							return new CaseInsensitiveComparer().Compare(x.name, y.name);
						}
					}
					
					public override Hashtable storageData {
						// Adds topic progress to the base storage data; the setter replaces
						// topicLayer with the table stored under that key.
						get {var data = base.storageData;
							data["topicLayer"] = topicLayer;
							return data;
						} set {base.storageData = value;
							topicLayer = (Hashtable)value["topicLayer"];
						}
					}
					
					public override Hashtable storageDataDefaults {get {var data = base.storageDataDefaults;
							  // A fresh agent starts with an empty table, meaning no topic has
							  // been advanced.
							  data["topicLayer"] = new Hashtable();
		    				  return data;
					}}
	//! @endcond
}
