using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class GUIController_Windows
{
}

// Controls drawing all the GUI in the game, including hovering tooltips
public class GUIController : MonoBehaviour
{
	private static GUIController instance;
	
	// use the custom skin unless someone else wants to change it temporarily
	public GUISkin defaultSkin;
	
	
	private ProcessInput processInputHandler;
	public event ProcessInput processInput
	{
		add
		{
			processInputHandler += value;
		}
		remove
		{
			processInputHandler -= value;
		}
	}
	
	public static GUIController get
	{
		get
		{
			if (instance == null)
			{
				instance =
					Instantiate(Resources.Load("Standard/Instantiated/GUIController", typeof(GUIController))) as GUIController;
				instance.Init();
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
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			enabled = false;
		}
		else
		{
			instance = this;
			instance.Init();
		}
	}
	
	public void Clear()
	{
		foreach (GUIBlock block in blocks)
		{
			CloseBlock(block, 0f);
		}
	}
	
	public abstract class GUIBlock
	{
		public float alpha;                // used for animating our blocks in and out
		
		public int depth;
		public abstract void Draw();
		public bool enabled = true;

		public bool processInput = true;
		private EventType eventTypeCopy;
		private bool eventSaved = false;
		
		public class DepthComparer : IComparer<GUIBlock>
		{
			public int Compare(GUIBlock x, GUIBlock y)
			{
				if (x.depth < y.depth)
				{
					return -1;
				}
				else if (x.depth > y.depth)
				{
					return 1;
				}
				
				// stabilize sort
				return x.GetHashCode() - y.GetHashCode();
			}
		}
		
		// disable events so that buttons and such don't accept input
		public void SetEvent()
		{
			// only change if it's an input event
			if (Event.current.type == EventType.MouseDown ||
				Event.current.type == EventType.MouseUp ||
				Event.current.type == EventType.KeyUp ||
				Event.current.type == EventType.KeyDown)
			{
				
				// if gui is disabled or
				// fading or 
				// we don't want to process input
				// then skip all events in this frame
				if (!enabled ||
					!(alpha >= 1) ||
					!processInput)
				{
					// save original event type
					eventTypeCopy = Event.current.type;
					// save that we've overwritten the event
					eventSaved = true;
					// ignore
					Event.current.type = EventType.Ignore;
				}
			}
		}
		
		// restore the event
		public void RestoreEvent()
		{
			// if we've overwritten the event, restore it from saved state
			if (eventSaved)
			{
				Event.current.type = eventTypeCopy;
				eventSaved = false;
			}
		}

	}
	
	public class CustomBlock : GUIBlock
	{
		public DrawCustomBlock drawBlock;
		
		public CustomBlock(DrawCustomBlock drawBlock)
		{
			this.drawBlock = drawBlock;
		}	
		

		public override void Draw()
		{
			drawBlock(this);
		}
	}

	public delegate void DrawCustomBlock(GUIBlock block);
	

	public abstract class BaseWindow : GUIBlock
	{
		private static int nextID;
		protected string title;
		private readonly int id;
		private Rect rect;				// position of the window
		private GUISkin skin;			// and the skin, in case this is called without a skin already set locally
		private bool firstDraw = true;
		private bool cachedProcessInput = true;
		
		public BaseWindow() : this("") { }
		
		public BaseWindow(string title)
		{
			id = nextID++;
			this.title = title;
			this.rect = default(Rect);

			StackTrace stackTrace = new StackTrace(true);
			StackFrame stackFrame;
			bool inOnGUIEvent = false;
			
			// search for onGUI in the stack, do this only once in the constructor to avoid overhead
			for (int i = 0; i < stackTrace.FrameCount; i++)
			{
				stackFrame = stackTrace.GetFrame(i);
	
				if (stackFrame.GetMethod().Name == "OnGUI")
				{
					inOnGUIEvent = true;
					break;
				}
			}
			
			// outside an onGUI event, capture the skin
			// inside an onGUI event, ignore and use the skin currently set
			skin = inOnGUIEvent ? GUI.skin : get.defaultSkin;
		}
		

		public sealed override void Draw()
		{
			if (skin != null)
			{
				GUI.skin = skin;
			}
			cachedProcessInput = processInput;
			rect = GUILayout.Window(id, rect, BaseDoWindow, title);
			
			if (Event.current.type == EventType.Repaint)
			{
				// first time we draw the window just open it in the middle
				if (firstDraw)
				{
					Rect camera = CameraController.get.screenRect;
					rect.x = camera.x + (camera.width - rect.width) / 2;
					rect.y = camera.y + (camera.height - rect.height) / 2;
					
					if (processInput)
					{
						GUI.FocusWindow(id);
						GUI.BringWindowToFront(id);
					}
					firstDraw = false;
				}
				
				// "snap" window to content size
				rect.width = 0;
				rect.height = 0;
			}
		}
		
		private void BaseDoWindow(int windowID)
		{
			processInput = cachedProcessInput;
			SetEvent();
			DoWindow(windowID);
			RestoreEvent();
		}
		
		protected abstract void DoWindow(int windowID);
	}
	
	
	private bool _available = true;
	
	public bool available { get { return _available; } }
	
	private Color _color = Color.white;
	
	public Color color { get { return _color; } }
	
	
	
	[HideInInspector]
	public string lastTooltip = "";
	
	// currently open blocks
	protected List<GUIBlock> blocks = new List<GUIBlock>();
	protected Stack<GUIBlock> priorityStack = new Stack<GUIBlock>();
	
	
	
	// the depth/alpha need to be sorted if a new block is added.  but this needs to be cheaper than sorting blocks every frame
	private int lastFrameSorted = -1;
	

	public void Fade(FadeType fading)
	{
		Fade(fading, 2);
	}

	public void Fade(FadeType fading, float duration)
	{
		if (fading == FadeType.FADE_IN || fading == FadeType.FADE_OUT)
		{
			StopCoroutine("DoFade");
			StartCoroutine("DoFade", new object[] {fading, duration});
		}
		else
		{
			Debug.LogWarning(string.Format("FadeType not handled: {0}", fading));
		}
	}
	
	private IEnumerator DoFade(object[] parameters)
	{
		FadeType fadeType = FadeType.FADE_IN;
		float duration = 2;
		
		try
		{
			fadeType = (FadeType)parameters[0];
			duration = (float)parameters[1];
		}
		catch (System.Exception exception)
		{
			Debug.LogWarning("Invalid parameters in DoFade " + exception);
		}
			
		// fading out, prevent controls while the screen is obscured
		if (fadeType == FadeType.FADE_OUT)
		{
			_available = false;
		}
		
		float startTime = Time.realtimeSinceStartup;
		float startAlpha = fadeType != FadeType.FADE_IN ? 1f : 0f;
		float endAlpha = fadeType != FadeType.FADE_IN ? 0f : 1f;
		float elapsed;
		
		do
		{
			elapsed = Time.realtimeSinceStartup - startTime;
			_color.a = duration > 0 ? Mathf.Lerp(startAlpha, endAlpha, elapsed/duration) : endAlpha;
			yield return 0;
		}
		while (duration > elapsed);
		
		// fading in, restore controls
		if (fadeType == FadeType.FADE_IN)
		{
			_available = true;
		}
	}
	
	// does one of our GUI blocks need to hold controls?
	public bool waitingForUser
	{
		get
		{
			return priorityStack.Count > 0;
		}
	}

	void OnGUI()
	{
		if (defaultSkin != null)
		{
			// use the custom skin.  any parent can replace the skin for its gui calls and restore it when done
			GUI.skin = defaultSkin;
		}
		
		// hasn't been sorted this frame
		if (Time.frameCount != lastFrameSorted)
		{
			// if the list is not sorted
			if (!Utilities.IsSorted(blocks, new GUIBlock.DepthComparer()))
			{
				// depth isn't sorted, so sort
				blocks.Sort(new GUIBlock.DepthComparer());
				lastFrameSorted = Time.frameCount;
			}
		}
		
		// drawn in sorted order, so lowest is on the bottom
		foreach (GUIBlock block in blocks)
		{
			// store all the settings in case the active control changes them, beginning of gui block should be clean
			GUISkin defaultSkin = GUI.skin;
			Color defaultColor = GUI.color;
			Color defaultBackgroundColor = GUI.backgroundColor;
			Color defaultContentColor = GUI.contentColor;
			bool defaultEnabled = GUI.enabled;
			Matrix4x4 defaultMatrix = GUI.matrix;
			
			// fade the frame in/out
			Color blockColor = GUI.color;
			blockColor.a = block.alpha * (1f - CameraController.get.fadeColor.a);
			GUI.color = blockColor;
			
			// tell block if it gets to process inputs
			block.processInput =
				// camera isn't controlling user input or
				(CameraController.get.cutscene == false ||
				// someone is talking, and thus skipping
				ConversationAgent.isTalking) &&
				// top priority block is either null or
				(block.processInput = priorityStack.Count <= 0) ||
				// this block is top priority
				(block.processInput = priorityStack.Count > 0 && priorityStack.Peek() == block);

			// don't process inputs if we're loading, ever good to have at the end, so it's easy to add another condition like this
			block.processInput = block.processInput && !LevelLoader.get.isLoading;
				
			// disable events if necessary
			block.SetEvent();
			
			block.Draw();
			
			block.RestoreEvent();
			
			// restore everything back to the way it was before
			GUI.skin = defaultSkin;
			GUI.color = defaultColor;
			GUI.backgroundColor = defaultBackgroundColor;
			GUI.contentColor = defaultContentColor;
			GUI.enabled = defaultEnabled;
			GUI.matrix = defaultMatrix;
		}
		
		// cache tooltip for other controllers
		if (Event.current.type == EventType.Repaint)
		{
			lastTooltip = GUI.tooltip;
		}
		
		// draw tooltip, replaces <cursor_normal> so that extra line of space can be removed
		GUIUtilities.DrawTooltip(GUI.tooltip.Replace("<cursor_normal>", ""), Styles.get.tooltip);

		// only processes inputs if someone is watching them for this frame
		if (processInputHandler != null && EventIsInput(Event.current) &&
			// previous handlers didn't use event, so it should be processed
			lastFrameInputWasProcessed != Time.frameCount)
		{
			lastFrameInputWasProcessed = Time.frameCount;
			processInputHandler();
		}
	}
	
	// helper used to check if an event will produce a input event later
	bool EventIsInput(Event e)
	{
		return e.type == EventType.MouseDown ||
			e.type == EventType.MouseUp ||
			e.type == EventType.KeyDown ||
			e.type == EventType.KeyUp ||
			e.type == EventType.Repaint;
	}

	public GUIBlock ShowNotification(string message, params Notification.Option[] options)
	{
		return ShowNotification(message, "", options);
	}

	public GUIBlock ShowNotification(string message, string title, params Notification.Option[] options)
	{
		return ShowNotification(message, title, (Texture2D)null, options);
	}

	public GUIBlock ShowNotification(string message, string title, Texture2D picture, params Notification.Option[] options)
	{
		BaseWindow notification = new Notification(message, title, picture, options);
		notification.depth = 100000;
		
		// notifications are always high priority
		priorityStack.Push(notification);

		// by default, start notification animation
		StartCoroutine(FadeBlockIn(notification, 1));
		
		return notification;
	}
	
	public void ShowWindow(BaseWindow window)
	{
		ShowWindow(window, 1.0f);
	}
	
	public void ShowWindow(BaseWindow window, bool priority)
	{
		ShowWindow(window, 1.0f, priority);
	}
	
	public void ShowWindow(BaseWindow window, float time)
	{
		ShowWindow(window, time, false);
	}
	
	public void ShowWindow(BaseWindow window, float time, bool priority)
	{
		if (priority)
			priorityStack.Push(window);
			
		// by default, start notification animation
		StartCoroutine(FadeBlockIn(window, time));
	}

	public void CloseWindow(BaseWindow window)
	{
		CloseWindow(window, 1.0f);
	}

	public void CloseWindow(BaseWindow window, float time)
	{
		// animate closing
		CloseBlock(window, time);
	}
	
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock)
	{
		return ShowBlock(drawBlock, 1.0f);
	}
	
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, bool priority)
	{
		return ShowBlock(drawBlock, 1.0f, priority);
	}
	
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, float time)
	{
		return ShowBlock(drawBlock, time, false);
	}
	
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, float time, bool priority)
	{
		GUIController.CustomBlock customBlock = new GUIController.CustomBlock(drawBlock);
		
		if (priority)
			priorityStack.Push(customBlock);
		
		// start animating
		StartCoroutine(FadeBlockIn(customBlock, time));

		return customBlock;
	}
	
	public void CloseBlock(GUIBlock block)
	{
		CloseBlock(block, 1);
	}
	
	public void CloseBlock(GUIBlock block, float time)
	{
		CloseBlock(block, time, 0);
	}
	
	public void CloseBlock(GUIBlock block, float time, float delay)
	{
		if (priorityStack.Contains(block))
		{
			if (priorityStack.Peek() == block)
			{
				priorityStack.Pop();
			}
			else if (Application.isEditor)
			{
				Debug.LogError("Closing GUIBlock that isn't on top of the priority stack, this shouldn't happen");
			}
		}
	
		StartCoroutine(FadeBlockOut(block, time));
	}
	
	// loop that controls how long it takes for a block to draw, this is for the very start of it's appearing, the fade might
	// take longer, but the graphic element will draw after this amount of time
	IEnumerator FadeBlockIn(GUIBlock block, float time)
	{
		yield return 0;
		
		float startTime = Time.realtimeSinceStartup;
		blocks.Add(block);
			
		while (block.alpha < 1)
		{
			yield return 0;
			block.alpha = time > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime)/time) : 1;
		}		
	}
	
	IEnumerator FadeBlockOut(GUIBlock block, float time)
	{
		float startTime = Time.realtimeSinceStartup;
		do
		{
			block.alpha = time > 0 ? Mathf.Clamp01(1-(Time.realtimeSinceStartup - startTime)/time) : 0;
			yield return 0;
		}
		while (block.alpha > 0);
		
		blocks.Remove(block);
	}
	
	// last frame we worried about input
	private int lastFrameInputWasProcessed = -1;
	
	void Init()
	{
		DontDestroyOnLoad(instance);
	}
}
