/*
 * Turns mouse input in the exploration scenes into player actions and chooses which software
 * cursor to draw. While enabled, it registers its ProcessInput handler with the GUIController. A
 * click is queued through TriggerProcessClick and handled in the next Update by ProcessClick,
 * which raycasts along the ray stored in lastClick. ProcessClick and UpdateMouseCursor both walk
 * the hits nearest first, checking conversation agents, trigger boxes and objects tagged
 * BlockCursor in that order, and fall back to walkable terrain only when none of these claims the
 * hit. OnGUI draws the chosen cursor texture when the software cursor option is on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class MouseController : MonoBehaviour
{
	private static MouseController instance = null;
	
	private readonly TimeSpan doubleClickSpeed = new TimeSpan(0, 0, 0, 0, 300);
	
	InputMode inputMode = InputMode.CAN_MOVE;
	
	struct MouseClick
	{
		public bool doubleClick;
		public Ray mouseRay;
		public DateTime time;

		public MouseClick(bool doubleClick, Ray mouseRay, DateTime time)
		{
			this.doubleClick = doubleClick;
			this.mouseRay = mouseRay;
			this.time = time;
		}
	}
	
	/// <summary>
	/// ProcessClick casts its rays along lastClick.mouseRay.
	/// </summary>
	private MouseClick lastClick;
	
	private bool validMouseDown;
	
	/// <summary>
	/// Queues a click so that ProcessClick runs from the next Update instead of from the GUI input
	/// callback.
	/// </summary>
	private bool callProcessClick = false;
	
	[System.Serializable]
	public class CursorInfo
	{
		public Texture2D icon;
		public Vector2 offset = Vector2.zero;
	}
	
	public CursorInfo defaultCursor;
	public CursorInfo walkCursor;
	public CursorInfo talkCursor;
	public CursorInfo changeSceneCursor;
	public CursorInfo unavilableCursor;
	
	private MouseCursor cursor = MouseCursor.DEFAULT;
	
	public static MouseController get
	{
		get
		{
			if (instance == null)
			{
				// Falls back to searching the scene; Init runs only when a controller is found,
				// and a missing one is logged as an error and returned as null.
				instance = FindObjectOfType(typeof(MouseController)) as MouseController;
				
				if (instance == null)
				{
					Debug.LogError(string.Format("No input controller found in scene {0}", Application.loadedLevelName));
				}
				else
				{
					instance.Init();
				}
			}
			
			return instance;
		}
	}
	
	public static bool exist
	{
		get
		{
			return instance != null;
		}
	}
	
	void Awake()
	{
		// Keeps a single instance: a second controller destroys its own GameObject and disables
		// itself, so its Update and OnGUI stop before the deferred Destroy takes effect.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			enabled = false;
			return;
		}
		
		instance = this;
		instance.Init();
	}

	void Init()
	{
	}

	public bool canMove
	{
		get
		{
			return (inputMode & InputMode.CAN_MOVE) == InputMode.CAN_MOVE;
		}
		set
		{
			// Sets or clears only the CAN_MOVE bit and leaves any other flags in inputMode as they
			// are.
			inputMode = (value)?(inputMode | InputMode.CAN_MOVE):(inputMode & ~InputMode.CAN_MOVE);
		}
	}
	
	void OnEnable()
	{
		GUIController.get.processInput += ProcessInput;
	}
	
	void OnDisable()
	{
		// The handler is only removed when a GUIController instance exists.
		if (GUIController.exist)
		{
			GUIController.get.processInput -= ProcessInput;
		}
	}

	public void Update()
	{
		if (Application.isEditor || !Options.softwareCursor || (DebugMenu.exist && DebugMenu.get.isOpen))
		{
			Screen.showCursor = true;
		}
		else
		{
			Screen.showCursor = true;
			Screen.showCursor = false;
		}
		
		if (Options.softwareCursor)
		{
			UpdateMouseCursor();
		}
		
		if (callProcessClick)
		{
			ProcessClick();
			// The flag is cleared after processing, so each queued click is handled once.
			callProcessClick = false;
		}
	}
	
	private void TriggerProcessClick()
	{
		callProcessClick = true;
	}
	
	private void ProcessClick()
	{
		// Only process click if allowed to move
		if (canMove && !CameraController.get.cutscene && !CameraController.get.drawFade && !GUIController.get.waitingForUser && !Utilities.InMenu())
		{
			bool foundHit = false;

			// The mask leaves out the player and ignore-raycast layers, so the player's own
			// colliders don't block the click.
			RaycastHit[] hits = Physics.RaycastAll(lastClick.mouseRay, Mathf.Infinity, ~((1 << Globals.PlayerLayer) | (1 << Globals.IgnoreRaycastLayer)));
			// RaycastAll does not return hits in distance order, so sorting lets the nearest
			// qualifying object decide.
			System.Array.Sort<RaycastHit>(hits, new RaycastHitDistanceComparer());

			// Iterate on all the raycast hits
			foreach (RaycastHit hit in hits)
			{
				GameObject gameObject = hit.collider.gameObject;

				// If we hit an agent
				if (gameObject.layer == Globals.AgentLayer)
				{
					// Get the Puppet component
					Puppet a = gameObject.GetComponent(typeof(Puppet)) as Puppet;

					// If we hit a ConversationAgent
					if (a != null && a.agent is ConversationAgent)
					{
						// Get the player to move and then talk to the agent
						Player.get.TalkTo(a.agent.name, false);

						// Mark the click as valid
						foundHit = true;

						break;
					}
				}
				else if (gameObject.layer == Globals.TriggerBoxLayer)
				{
					TriggerBox box = gameObject.GetComponent(typeof(TriggerBox)) as TriggerBox;
					
					// Only click-type trigger boxes react; any other trigger box on the ray is
					// passed over and the loop keeps looking farther along.
					if (box && box.triggerType == AREA_TRIGGER_TYPE.CLICK)
					{
						box.Fire();
						foundHit = true;
						break;
					}
				}
				else if (gameObject.tag == "BlockCursor")
				{
					foundHit = true;
					break;
				}
			}

			if (!foundHit)
			{
				// If we did not find a hit with an agent
				// Check the terrain for a hit
				Vector3 worldPosition = Vector3.zero;

				if (HeightFinder.get.GetMesh().GetPointFromRay(lastClick.mouseRay, out worldPosition))
				{
					// If it has a valid Node
					if (PathFinder.get.GetMesh().GetNodeFromPosition(worldPosition, true) != null)
					{
						Player.get.MoveTo(worldPosition, false);

						foundHit = true;
					}
				}
			}
		}
	}

	public CursorInfo currentCursor
	{
		get
		{
			switch (cursor)
			{
			case MouseCursor.NONE:
				// A fresh CursorInfo has no icon, but DrawCursor skips the NONE cursor before it
				// looks at one.
				return new CursorInfo();
			case MouseCursor.DEFAULT:
				return defaultCursor;
			case MouseCursor.WALK:
				return walkCursor;
			case MouseCursor.TALK:
				return talkCursor;
			case MouseCursor.CHANGE_SCENE:
				return changeSceneCursor;
			case MouseCursor.UNAVAILABLE:
				return unavilableCursor;
			default:
				if (Application.isEditor)
				{
					Debug.LogWarning(string.Format("Cursor type [{0}] not implemented", cursor));
				}
				return defaultCursor;
			}
		}
	}
	
	private void UpdateMouseCursor()
	{
		Ray mouseRay = CameraController.main.ScreenPointToRay(Input.mousePosition);
		
		// Starts from DEFAULT each frame, so menus and blocked states end up showing the default
		// cursor.
		cursor = MouseCursor.DEFAULT;
		
		if (!Utilities.InMenu())
		{
			if (CameraController.get.cutscene)
			{
				// During a cutscene the cursor is hidden while time runs and no conversation is
				// active, and shown while paused or talking.
				if (Time.timeScale != 0f && !ConversationAgent.isTalking)
				{
					cursor = MouseCursor.NONE;
				}
				else
				{
					cursor = MouseCursor.DEFAULT;
				}
			}
			else if (GUIController.get.lastTooltip.Contains("<cursor_normal>"))
			{
				cursor = MouseCursor.DEFAULT;
			}
			else if (canMove && !GUIController.get.waitingForUser)
			{
				bool foundHit = false;
				RaycastHit[] hits = Physics.RaycastAll(mouseRay, Mathf.Infinity, ~((1 << Globals.PlayerLayer) | (1 << Globals.IgnoreRaycastLayer)));
				System.Array.Sort<RaycastHit>(hits, new RaycastHitDistanceComparer());
				 
				// Iterate through all the hits
				foreach(RaycastHit hit in hits)
				{
					GameObject gameObject = hit.collider.gameObject;
			
					// If we hit something on the Agent layer
					if (gameObject.layer == Globals.AgentLayer)
					{
						Puppet a = gameObject.GetComponent(typeof(Puppet)) as Puppet;
						
						// The agent is a conversation agent
						if (a != null && a.agent is ConversationAgent)
						{
							cursor = MouseCursor.TALK;
							foundHit = true;
							break;
						}
					}
					else if (gameObject.layer == Globals.TriggerBoxLayer)
					{
						TriggerBox box = gameObject.GetComponent(typeof(TriggerBox)) as TriggerBox;
						
						// A trigger box whose cursor is DEFAULT doesn't claim the hover, so hits
						// farther along are still checked.
						if (box && box.cursor != MouseCursor.DEFAULT)
						{
							cursor = box.cursor;
							foundHit = true;
							break;
						}
					}
					else if (gameObject.tag == "BlockCursor")
					{
						foundHit = true;
						break;
					}
				}
				
				// If we haven't found a hit yet
				if (!foundHit)
				{
					// Check the terrain for a hit
					Vector3 worldPosition = Vector3.zero;

					// The surface must be hit and have a valid node
					if (HeightFinder.get.HasMesh() && HeightFinder.get.GetMesh().GetPointFromRay(mouseRay, out worldPosition) && PathFinder.get.HasMesh() && PathFinder.get.GetMesh().GetNodeFromPosition(worldPosition, true) != null)
					{
						cursor = MouseCursor.WALK;
					}
					else
					{
						cursor = MouseCursor.UNAVAILABLE;
					}
				}
			}
		}
	}
	
	void OnGUI()
	{
		// A lower GUI.depth draws on top, so -100 keeps the cursor above other OnGUI content.
		GUI.depth = -100;
		
		if (Options.softwareCursor) 
		{
			DrawCursor(currentCursor);
		}
	}
	
	private void DrawCursor(CursorInfo cursorInfo)
	{
		if (cursor != MouseCursor.NONE)
		{
			if (cursorInfo != null && cursorInfo.icon != null)
			{
				Rect cursorRect;
				// GUI coordinates start at the top-left while Input.mousePosition starts at the
				// bottom-left, so y is flipped using Screen.height; for example, mouse y 100 on a
				// 768-pixel-high screen draws at 668 plus the offset.
				cursorRect = new Rect(Input.mousePosition.x + cursorInfo.offset.x, Screen.height - Input.mousePosition.y + cursorInfo.offset.y, cursorInfo.icon.width, cursorInfo.icon.height);
				GUI.DrawTexture(cursorRect, cursorInfo.icon);
			}
			else
			{
				// With no icon to draw, the hardware cursor is turned back on so a pointer stays
				// visible.
				Screen.showCursor = true;
			}
		}
	}

	public class RaycastHitDistanceComparer : IComparer<RaycastHit>
	{
		public int Compare(RaycastHit x, RaycastHit y)
		{
			// Orders hits by ascending distance, and equal distances compare as 0.
			return x.distance < y.distance ? -1 : x.distance > y.distance ? 1 : 0;
		}
	}
}
