using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for asynchronous Storage Engines. Keeps track of the current operation and
/// optionally displays a modal feedback windows to the user.
/// </summary>
public abstract class StorageEngine : MonoBehaviour
{
	/// <summary>
	/// Callback to be invoked once an @ref Operation.Operation is completed.
	/// </summary>
	public delegate void ExecuteCallback(StorageOperation.Operation o);
	
	/// <summary>
	/// The current @ref Operation.Operation.
	/// </summary>
	protected StorageOperation.Operation currentOperation;
	
	/// <summary>
	/// The current @ref ProcessStatus, can be used by an Operation to provide information 
	/// to the user about what's going on.
	/// </summary>
	protected ProcessStatus status = new ProcessStatus(ProcessState.IDLE, "");
	
	private const int windowWidth = 250;
	
	/// <summary>
	/// Identifies which feedback window to display.
	/// </summary>
	private enum WindowID
	{
		None  = 0,
		Busy  = 1,
		Error = 2,		
	};

	private WindowID windowID;
	private WindowID oldWindowID;
	private Rect window;
	
	private string[] windowNames;

	private bool processAborted;
	
	private void Start()
	{
		windowNames = new string[] { "", Local.STR["PleaseWait"], Local.STR["ErrorMessage"]};
	}

	/// <summary>
	/// Schedules the given @ref Operation.Operation for execution. When the Operation is 
	/// finished the passed delegate is invoked. When appropriate, optional feedback windows 
	/// are shown to the user. 
	/// </summary>
	/// <param name="o">
	/// The @ref Operation.Operation to execute.
	/// </param>
	/// <param name="callback">
	/// The @ref ExecuteCallback delegate.
	/// </param>
	public void Execute(StorageOperation.Operation o, ExecuteCallback callback)
	{
		currentOperation = o;		
		StartCoroutine(DoExecute(callback));
	}

	private IEnumerator DoExecute(ExecuteCallback callback)
	{   

		// Bring up busy window
		windowID = WindowID.Busy;
		status.state = ProcessState.BUSY;		
		StartCoroutine("ExecuteOperation", currentOperation);

		processAborted = false;
		
		while ((status.state == ProcessState.BUSY) && !processAborted)
		{
			yield return 0;
		}	
			
		if (!processAborted)
		{
			if (status.state == ProcessState.SUCCESS)
			{
				Debug.Log("Executed: " + currentOperation.GetType());
				windowID = WindowID.None;
				currentOperation.OnSuccess();
			}
			else
			{
				Debug.Log("Execution failed: " + currentOperation.GetType());
				if (Storage.showStatusWindows)
				{
					windowID = WindowID.Error;
				}
				else
				{
					windowID = WindowID.None;
				}

				// Show the error window until the user closes it
				while (windowID != WindowID.None)
				{
					yield return 0;
				}
			}
		}

		if (callback != null)
		{
			callback(currentOperation);
		}
    }
	
	/// <summary>
	/// Aborts any currently running operation and cleans up temporary resource and
	/// brings this StorageEngine back to an idle state. The same guarantees as in
	/// @ref ExecuteCallback are @b NOT provided.
	/// </summary>
	protected virtual void AbortOperation()
	{ 
		Debug.Log("Operation aborted");
		processAborted = true;
		windowID = WindowID.None;
		StopCoroutine("ExecuteOperation");
	}
	
	protected abstract IEnumerator ExecuteOperation(StorageOperation.Operation o);

	protected void OnGUI()
	{
		GUIStyle style = new GUIStyle(GUI.skin.window);
		style.onNormal.background = null;

        if (windowID != WindowID.None && windowID != WindowID.Busy)
		{
			GUI.depth = -99;
			window = GUIUtilities.CenterScreenRect(GUILayout.Window((int)windowID, window, DoWindow, windowNames[(int)windowID], style), Screen.width, Screen.height);
			GUI.FocusWindow((int)windowID);
		}
	}
	
	void Update()
	{
		if (windowID != WindowID.None && windowID != oldWindowID)
		{
			window = GUIUtilities.CenterScreenRect(new Rect(0,0,windowWidth,0), Screen.width, Screen.height);
		    oldWindowID = windowID;
		}		
	}

	
	void DoWindow(int id)
	{
		switch ((WindowID)id)
		{				
		case WindowID.None:
			break;
		case WindowID.Busy:
			DoBusy();
			break;
		case WindowID.Error:
			DoError();
			break;
		default:
			Debug.LogError("Invalid window id: " + windowID);
			break;
		}
	}
	
	void DoBusy()
	{
		DrawBeginWindow();

		if (GUIUtilities.Button(Local.STR["Cancel"]) || GUIUtilities.HotkeyRaw("escape"))
		{
			AbortOperation();
			currentOperation.success = false;
			windowID = WindowID.None;
		}

		DrawEndWindow();
	}
	
	void DoError()
	{
		DrawBeginWindow();

		if (GUIUtilities.Button(Local.STR["OK"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
		{
			currentOperation.success = false;
			windowID = WindowID.None;
		}

		DrawEndWindow();
	}
	
	/// <summary>
	/// Use only inside the #DoWindow delegates
	/// </summary>
	void DrawBeginWindow()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		GUILayout.BeginVertical(GUILayout.MinWidth(windowWidth));
        GUILayout.Space(10);
		GUILayout.Label(status.description);
		GUILayout.Space(10);

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
	}
	
	/// <summary>
	/// Use only inside the #DoWindow delegates
	/// </summary>
	void DrawEndWindow()
	{
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		GUILayout.EndVertical();
		GUILayout.Space(10);
		GUILayout.EndHorizontal();
	}
	

}
