/*
 * Measures nested blocks of code. Start pushes a ProfilerTimer whose parent is the running one,
 * and Stop pops it, so the static timer field walks a call tree built from these objects. Each
 * timer is keyed by the caller's file, method and line, read from a stack trace. Stop finishes the
 * key with the stop line and tag, then files the timer under its parent or, for outermost timers,
 * in timerTable, merging entries whose keys match. The public entry points vanish unless DEBUG is
 * defined, and calls during the first five frames do nothing. GetResult and the column-width
 * methods turn a tree into aligned text rows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Simple profiler that attempts to skip all time spent
/// actually profiling itself, to have no overhead at all.
/// </summary>
public class Timer : MonoBehaviour 
{
	/// <summary>
	/// One node of the timing tree: totalTime accumulates over every Start/Stop pair, and children
	/// holds nested timers keyed by their final key.
	/// </summary>
	private class ProfilerTimer
	{
		private float startTime;
		private float totalTime;
		
		private string key;
		private string tag;
		
		private ProfilerTimer parent;
		private Hashtable children;
		
		public ProfilerTimer(string tag, string key, ProfilerTimer parent)
		{
			this.tag = tag;
			this.key = key;
			
			this.parent = parent;
			children = new Hashtable();
		}
		
		public void Start()
		{	
			startTime = Time.realtimeSinceStartup;
		}
		
		/// <summary>
		/// Adds only the span from the last Start to the given instant, so any time between that
		/// instant and a later Start is left out.
		/// </summary>
		public void Stop(float time)
		{
			totalTime += (time - startTime);
		}
		
		public float GetTotalTime()
		{
			return totalTime;
		}
		
		public void AddToTotalTime(float time)
		{
			totalTime += time;
		}
		
		/// <summary>
		/// Takes the text before the first space of a final key, e.g. "Foo.Update" from "Foo.Update
		/// [10-20: ai]", and pads it on the left by indents spaces.
		/// </summary>
		public string GetName(int indents)
		{
			string className = key.Substring(0, key.IndexOf(" "));
			return className.PadLeft(indents + className.Length);
		}
		
		private string GetLines(int indents)
		{
			int startIndex = key.IndexOf("[") + 1;
			int endIndex = 0;
			
			// Substring takes a length, so endIndex is the span from "[" to "]", or to ":" when
			// tagged; for "Foo.Update [10-20: ai]" it yields "10-20".
			if(tag == "")
			{
				endIndex = key.IndexOf("]") - startIndex;
			}
			else
			{
				endIndex = key.IndexOf(":") - startIndex;
			}
			
			string lines = key.Substring(startIndex, endIndex);
			return lines.PadLeft(indents + lines.Length);
		}
		
		public string GetTime(int indents, float totalTimerTime)
		{	
			float totalTimeSpentInChildren = 0;
			foreach(DictionaryEntry child in children)
			{
				ProfilerTimer childTimer = (ProfilerTimer)child.Value;
				totalTimeSpentInChildren += childTimer.GetTotalTime();
			}
			
			// Gives the percent of totalTimerTime, plus self time without children in parentheses:
			// totalTime 2, children 1.5 and totalTimerTime 10 give "20.00 (5.00)".
			string time = (totalTime / totalTimerTime * 100).ToString("0.00");
			if(children.Count > 0)
			{
				time += " (" + (((totalTime - totalTimeSpentInChildren) / totalTimerTime) * 100).ToString("0.00") + ")";
			}
			
			return time.PadLeft(indents + time.Length);
		}
		
		public string GetResult(float runningTime, float totalTimerTime, int[] columnWidths, int columnSpace)
		{
			return DoGetResult(0, runningTime, totalTimerTime, columnWidths, columnSpace);
		}
		
		private string DoGetResult(int indents, float runningTime, float totalTimerTime, int[] columnWidths, int columnSpace)
		{
			string result = "";
			// The time cell widens by indents while the name cell narrows by the same amount, so
			// the later columns stay aligned at every depth.
			result += GetTime(indents, totalTimerTime).PadRight(indents + columnWidths[0]);
			result += "".PadRight(columnSpace);
			
			result += GetName(0).PadRight(columnWidths[1] - indents);
			result += "".PadRight(columnSpace);
			
			result += GetLines(0).PadRight(columnWidths[2]);
			result += "".PadRight(columnSpace);
			
			result += tag.PadRight(columnWidths[3]);
			
			result += "\n";
			
			//
			// Add the tags in descending order.
			//
			ProfilerTimer childTimer;
			SortedList sortedChildren = new SortedList();
			foreach(DictionaryEntry child in children)
			{
				childTimer = (ProfilerTimer)child.Value;
				
				// The following causes the sorted list to sort them in descending order,
				// allowing multiple entries for the same time by adding and insignificant 
				// value per item.
				sortedChildren.Add(-(childTimer.GetTotalTime() + 0.00000001 * sortedChildren.Count), childTimer);
			}
			
			// Children print longest first, each one level deeper with two more spaces of indent.
			foreach(DictionaryEntry child in sortedChildren)
			{
				childTimer = (ProfilerTimer)child.Value;
				result += childTimer.DoGetResult(indents + 2, runningTime, totalTimerTime, columnWidths, columnSpace);
			}
			
			return result;
		}
		
		public void SetTag(string tag)
		{
			// Keeps the first non-empty tag; later tags and empty ones are ignored.
			if(this.tag == "" && tag != "")
				this.tag = tag;
		}
		
		public void SetHashKey(string key)
		{
			this.key = key;
		}
		
		public string GetTag()
		{
			return tag;
		}
		
		public string GetKey()
		{
			return key;
		}
		
		public ProfilerTimer GetParent()
		{
			return parent;
		}
		
		// Returns the Child's timer
		public ProfilerTimer AddChild(ProfilerTimer child)
		{
			// A child whose final key already exists, such as the same block run again, is folded
			// into the stored entry; the argument is returned either way.
			if(children.ContainsKey(child.GetKey()))
				((ProfilerTimer)children[child.GetKey()]).Merge(child);
			else
				children[child.GetKey()] = child;
			
			return child;
		}
		
		public int GetColumnWidth(Columns column)
		{
			if(column == Columns.TIME)
			{
				Debug.LogError("The \"Time %\" column requires the totalTimerTime parameter - call GetColumnWidth(column, totalTimerTime) instead");
				return 0;
			}
			
			return DoGetColumnWidth(column, 0, 0, 0.0f);
		}
		
		public int GetColumnWidth(Columns column, float totalTimerTime)
		{
			return DoGetColumnWidth(column, 0, 0, totalTimerTime);
		}
		
		/// <summary>
		/// Walks the whole subtree, adding two indents per level for time and name cells, and
		/// returns the longest cell text; lines are measured unindented.
		/// </summary>
		private int DoGetColumnWidth(Columns column, int widest, int indents, float totalTimerTime)
		{
			string cellText = "";
			switch(column)
			{
			case Columns.TIME:
				cellText = GetTime(indents, totalTimerTime);
				break;
			case Columns.NAME:
				cellText = GetName(indents);
				break;
			case Columns.LINES:
				cellText = GetLines(0);
				break;
			case Columns.TAG:
				cellText = GetTag();
				break;
			}
			
			widest = Mathf.Max(widest, cellText.Length);
			foreach(DictionaryEntry child in children)
 			{
				ProfilerTimer childTimer = (ProfilerTimer)child.Value;
				widest = Mathf.Max(widest, childTimer.DoGetColumnWidth(column, widest, indents + 2, totalTimerTime));
			}
			
			return widest;
		}
		
		public void Merge(ProfilerTimer otherTimer)
		{
			// Adds the other total and recursively folds its children in by key; child branches
			// with no match are adopted as the same objects.
			totalTime += otherTimer.totalTime;
			
			ProfilerTimer childTimer;
			foreach(DictionaryEntry child in otherTimer.children)
			{
				childTimer = (ProfilerTimer)child.Value;
				
				if(!children.ContainsKey(childTimer.key))
				{
					// This is a new branch, so just add that one.
					children[childTimer.key] = childTimer;
				}
				else
				{
					((ProfilerTimer)children[childTimer.key]).Merge(childTimer);
				}
			}
		}
	}
	
	// A hashtable of all the timers that have been started. Keys are Strings (that correspond
	// to their path in the call stack, and values are ProfilerTimers).
	private static Hashtable timerTable;
	private static ProfilerTimer timer;
	// timeSpentProfiling is the total time the Profiler has been profiling.
	private static float timeSpentProfiling;
	
	private static void Init()
	{
		timerTable = new Hashtable();
		timeSpentProfiling = 0.0f;
	}
	
	/// <summary>
	/// The time is read before any bookkeeping so that the profiler's own work is not charged to
	/// the running timer.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Start()
	{
		float freezeTime = Time.realtimeSinceStartup;
		DoStart("", freezeTime);
	}
	
	[Conditional("DEBUG")]
	public static void Start(string tag)
	{	
		float freezeTime = Time.realtimeSinceStartup;
		DoStart(tag, freezeTime);
	}
	
	
	private static void DoStart(string tag, float freezeTime)
	{
		// Early frames are skipped; DoStop applies the same check.
		if(Time.frameCount < 5)
			return;
		
		string hashKey = GetHashKeyName();
		
		// The running timer becomes the parent and is stopped at freezeTime. DoStop later adds the
		// child's total back and restarts it, so the overhead here is not counted.
		if(timer != null)
			timer.Stop(freezeTime);
		
		timer = new ProfilerTimer(tag, hashKey, timer);
		
		// The new timer starts only after this bookkeeping, so that time is excluded from it.
		timeSpentProfiling += Time.realtimeSinceStartup - freezeTime;
		
		timer.Start();
	}
	
	private static string GetHashKeyName()
	{
		StackTrace stackTrace = new StackTrace(true);
		
		StackFrame stackFrame;
		string filename;
		
		// Frame 0 is this method. Frames whose file name is Timer are skipped to reach the first
		// outside caller, giving a key such as "Foo.Update:10".
		int frameIndex = 1;
		do
		{
			stackFrame = stackTrace.GetFrame(frameIndex);
			filename = Utilities.GetFilename(stackFrame.GetFileName());
			frameIndex++;
		}
		while(filename == "Timer" && frameIndex < stackTrace.FrameCount);
				
		string lineNumber = stackFrame.GetFileLineNumber().ToString();
		string methodName = stackFrame.GetMethod().Name;
		
		return filename + "." + methodName + ":" + lineNumber;
	}
	
	private static string GetFinalHashKeyName()
	{
		string key = GetHashKeyName();
		// Of the form File ``.`` Function ``:`` StartLine [ ``-`` EndLine ] [ ``(`` Tag ``)`` ]
		key = timer.GetKey() + "-" + key.Substring(key.IndexOf(":") + 1);
		
		string beginningHash = key.Substring(0, key.IndexOf(":"));
		string lineNumbers = key.Substring(key.IndexOf(":") + 1);
		
		// [ File ``.`` Function ``:`` ] EndLine [ ``(`` Tag ``)`` ]
		key = beginningHash + " [" + lineNumbers;
		
		if(timer.GetTag() != "")
		{
			key += ": " + timer.GetTag();
		}
		
		key += "]";
		return key;
	}
	
	private static string GetMethodNameFromHashKey(string key)
	{
		string methodNameKey = "";
		// Keeps everything up to and including the first colon, e.g. "Foo.Update:", so keys from
		// different lines of one method compare equal; a key with no colon logs an error and
		// yields an empty string.
		int endIndex = key.IndexOf(":");
		
		if(endIndex > 0)
		{
			methodNameKey = key.Substring(0, endIndex + 1);
		}
		else
		{
			Debug.LogError(key + " does not contain a method name! (endIndex = " + endIndex + ")");
		}
		
		return methodNameKey;
	}
	
	[Conditional("DEBUG")]
	public static void Stop()
	{
		float freezeTime = Time.realtimeSinceStartup;
		DoStop("", freezeTime);
	}
	
	[Conditional("DEBUG")]
	public static void Stop(string tag)
	{
		float freezeTime = Time.realtimeSinceStartup;
		DoStop(tag, freezeTime);
	}
	
	private static void DoStop(string tag, float freezeTime)
	{
		if(Time.frameCount < 5)
			return;
		
		// The table is created lazily on the first counted Stop.
		if(timerTable == null)
			Init();
		
		if(timer != null)
		{
			// The tag is applied before the final key is built so it appears in that key; a Stop
			// in a different method from its Start is rejected below.
			timer.SetTag(tag);
			timer.Stop(freezeTime);
			
			// Grab the trailing part of the hash key (i.e., lines and optional tag)
			if(GetMethodNameFromHashKey(GetHashKeyName()) == GetMethodNameFromHashKey(timer.GetKey()))
			{
				string hashKey = GetFinalHashKeyName();
				timer.SetHashKey(hashKey);
				
				// A nested timer joins its parent's children and adds its total to the parent,
				// which then resumes; an outermost timer goes into timerTable and the stack is
				// emptied.
				ProfilerTimer parentTimer = timer.GetParent();
				if(parentTimer != null)
				{
					parentTimer.AddChild(timer);
					parentTimer.AddToTotalTime(timer.GetTotalTime());
					timer = parentTimer;
					timer.Start();
				}
				else
				{
					if(!timerTable.ContainsKey(hashKey))
					{
						timerTable[hashKey] = timer;
					}
					else
					{
						((ProfilerTimer)timerTable[hashKey]).Merge(timer);
					}
					timer = null;
				}
			}
			else
			{
				// Its time up to freezeTime is already banked, so it restarts and stays open for a
				// matching Stop.
				timer.Start();
				Debug.LogError("Unmatched Timer.Stop() in " + GetHashKeyName() + 
					(tag == "" ? "" : "[" + tag + "]") + 
					". The only matching timer was started in an other method, which is not allowed. " + 
					"It was started in " + timer.GetKey() + 
					(tag == "" ? "" : "[" + tag + "]") + ".");
			}
		}
		else
		{
			Debug.LogError("Unmatched Timer.Stop() in " + GetHashKeyName() + 
				(tag == "" ? "" : "[" + tag + "]") +
				". A timer must be started before it can be stopped.");
		}
	}

	/// <summary>
	/// Calls are removed at build time unless PROFILER_DEBUG is defined.
	/// </summary>
	[Conditional("PROFILER_DEBUG")]
	private static void ProfilerDebug(string text)
	{
		Debug.Log(text);
	}
}
