using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Helper class for debugging and bug tracking
/// Use Log.Init to initialize the log file (begin with a new one) using the default filename (serious.log)
/// Or use Log.Init with a certain filename (without .log extension)
/// To log messages, use Log.Write
/// Specify the filename as an optional parameter or use the default filename
/// The filename does not have to be initialized
/// Logging goodies:
/// Use Log.Space to insert an empty line
/// Use the optional indentation parameter to log indented messages
/// Don't forget to include other complex data, like color components :)
/// </summary>
public static class Log
{
	private const string defaultFile = "serious.log";
	
	// The current timestamp. Always append it to the log message!
	private static string time
	{
		get
		{
			return DateTime.Now.ToString("hh:mm:ss") + ": ";
		}
	}
	
	[Conditional("LOGGING")]
	public static void Init()
	{
		Init(defaultFile);
	}
	/// <summary>
	/// Initializes the log file, should be the first thing to do for debugging
	/// </summary>
	/// <param name="file">The name of the file (without the .log extension, it is always appended)</param>
	[Conditional("LOGGING")]
	public static void Init(string file)
	{
		// Wrap file access in try-catch block (for example in the case of file sharing violations)
		try
		{
			// Does the file exist already? If so, delete it
			if(File.Exists(file + ".log"))
			{
				File.Delete(file + ".log");
			}
			
			// Create a new log file
			using(StreamWriter writer = File.CreateText(file + ".log"))
			{
				writer.WriteLine(time + "LOG STARTED");
				writer.Close();
			}
		}
		// Log write is not critical
		catch(Exception e)
		{
			// So only show warning
			Debug.LogWarning(string.Format("{0} in Log.Init(). Called with ({1})", e, file));
		}
		
	}
	
	// Writes a simple, non-indented message to the log file
	[Conditional("LOGGING")]
	public static void Write(string s)
	{
		Write(s, 0, defaultFile);
	}
	// Write with indentation level
	[Conditional("LOGGING")]
	public static void Write(string s, int indentation)
	{
		Write(s, indentation, defaultFile);
	}
	// Write but to a different file
	[Conditional("LOGGING")]
	public static void Write(string s, string file)
	{
		Write(s, 0, file);
	}
	// Write to a different file and with indentation
	[Conditional("LOGGING")]
	public static void Write(string s, int indentation, string file)
	{
		// Wrap file access in try-catch block (for example in the case of file sharing violations)
		try
		{
			// Create the log file if it does not exist, if the file exists, append to it
			using(StreamWriter writer = File.AppendText(file + ".log"))
			{
				writer.WriteLine(time + GetIndentation(indentation) + s);
				writer.Close();
			}
		}
		// Log write is not critical
		catch(Exception e)
		{
			// So only show warning
			Debug.LogWarning(string.Format("{0} in Log.Write(). Called with ({1}, {2}, {3})", e, s, indentation, file));
		}
	}
	
	// Writes an empty line to the log file
	[Conditional("LOGGING")]
	public static void Space()
	{
		Space(defaultFile);
	}
	/// <summary>
	/// Writes an empty line to the log file
	/// </summary>
	/// <param name="file">
	/// The insert an empty line in a specific log file
	/// </param>
	[Conditional("LOGGING")]
	public static void Space(string file)
	{
		// Wrap file access in try-catch block (for example in the case of file sharing violations)
		try
		{
			// Create the log file if it does not exist, if the file exists, append to it
			using(StreamWriter writer = File.AppendText(file + ".log"))
			{
				writer.WriteLine(time);
				writer.Close();
			}
		}
		// Log write is not critical
		catch(IOException e)
		{
			// So only show warning
			Debug.LogWarning(e + " in Log.Space(" + file + ")");
		}
	}

	// Private helper function
	private static string GetIndentation(int i)
	{
		string output = "";
		for(; i > 0; i--)
			output += "\t";
		return output;
	}
}
