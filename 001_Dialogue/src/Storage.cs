/*
 * Holds one static save blob and the engine that moves it. Save adds a header-tagged section to
 * the front of data, and Load finds, reads and removes one section. The engine is picked through
 * location and created on first use; it runs the operations passed to Execute.
 */
using UnityEngine;
using System;
using System.Collections;


public class Storage : MonoBehaviour
{
    /// <summary>
    /// A run of ###id### sections, newest first. Save and Load edit it, and storage engines send it
    /// or replace it as a whole.
    /// </summary>
    public static string data = "";
	public static bool showStatusWindows = false;

	const string HEADER_SEPARATOR = "###";
	
	static StorageLocation _location;
	/// <summary>
	/// Setting AUTO_DETECT picks FILE. Only a change of value destroys the old engine's GameObject
	/// and loads a new engine prefab from Resources, which is kept across scene loads.
	/// </summary>
	public static StorageLocation location 
	{
		get { return _location; }
		set
		{
			if (value == StorageLocation.AUTO_DETECT)
			{
				value = StorageLocation.FILE; // Default
				Debug.Log("Storage engine: " + value + " (default)");
			}
			else
			{
				Debug.Log("Storage engine: " + value);
			}
				
			if (_location != value)
			{
				_location = value;
				if (_engine != null)
					GameObject.Destroy(_engine.gameObject);
				switch (value)
				{
					case StorageLocation.FILE:
						_engine = Instantiate(Resources.Load(
							"Standard/Instantiated/FileStorageEngine",
							typeof(FileStorageEngine))) as FileStorageEngine;
						break;
					case StorageLocation.DATABASE:
						_engine = Instantiate(Resources.Load(
							"Standard/Instantiated/DatabaseStorageEngine",
							typeof(DatabaseStorageEngine))) as DatabaseStorageEngine;
						break;
					case StorageLocation.LEGO:
						_engine = Instantiate(Resources.Load(
							"Standard/Instantiated/LegoStorageEngine",
							typeof(LegoStorageEngine))) as LegoStorageEngine;
						break;
					default:
						Debug.LogError("No storage engine exists for  " + value);
						break;
				}
				DontDestroyOnLoad(_engine);
			}
		}
	}
	
	public static GameObject engineGameObject
	{
		get { return engine.gameObject; }
	}
	
	static StorageEngine _engine = null;
	static StorageEngine engine
	{
		get 
		{ 
			// The first access with no engine sets location to AUTO_DETECT to create one.
			if (_engine == null)
				location = StorageLocation.AUTO_DETECT;
			return _engine;
		}
	}

	static string _directory = "";
	public static string directory 
	{ 
		get { return _directory; } 
		set 
		{
			// Adds a trailing slash to non-empty values, so "saves" becomes "saves/". An empty
			// value stays empty, and ids then have no prefix.
			if (value.Length > 0 && value[value.Length-1] != '/')
				value += '/';
			_directory = value;
		}
	}
	
	/// <summary>
	/// Executes a storage operation.
	/// </summary>
	public static void Execute(StorageOperation.Operation o, StorageEngine.ExecuteCallback callback = null)
	{
		// A null operation is only logged, and its callback is never called.
		if (o != null)
		{
			Debug.Log ("Executing storage operation: " + o.GetType().ToString());
			engine.Execute(o, callback);
		}
		else
		{
			Debug.LogError("Unable to execute because the storage operation is null");
		}
	}
	
	/// <summary>
	/// Saves the specified storable.
	/// </summary>
	public static bool Save(IStorable storable)
	{
		bool result;
		// Example: directory "saves/" and storageID "player" give the header
		// ###saves/player.xml###. The new section goes at the front, so a later Load of the same
		// id finds the newest copy first.
		string id = directory + storable.storageID + ".xml";
		string fileHeader = MakeXmlFileHeader (id);
		try
		{
			data = fileHeader + Store.Freeze(storable.storageData) + data;
			result = true;
		}
		catch (Exception e)
		{
			result = false;
			Debug.Log("Save failed: " + id + "\n" + e);
		}
		return result;
	}

	/// <summary>
	/// Loads the specified storable.
	/// </summary>
	public static bool Load (IStorable storable)
	{
		bool result;
		string id = directory + storable.storageID + ".xml";
		string fileHeader = MakeXmlFileHeader(id);
		try
		{
			int fileHeaderStart = data.IndexOf(fileHeader);
			if (fileHeaderStart > -1)
			{
				int contentStart = fileHeaderStart + fileHeader.Length;
				// The content runs from the header to the next ### or to the end of data.
				int contentEnd = data.IndexOf(HEADER_SEPARATOR, contentStart);
				if (contentEnd == -1) 
					contentEnd = data.Length;
				string configData = data.Substring(contentStart, contentEnd - contentStart);
				storable.storageData = Store.Thaw(configData) as Hashtable;
				result = true;
				// The section is cut out after it is read, so each saved copy loads at most once,
				// and a repeat Load reaches the next older copy or fails.
				data = data.Substring(0, fileHeaderStart) + data.Substring(contentEnd, data.Length - contentEnd);
			}
			else
			{
				result = false;
				Debug.Log("Load failed: Unable to find header \"" + fileHeader + "\" in data:\n" + data);
			}
		}
		catch (Exception e)
		{
			result = false;
			Debug.Log("Load failed: " + id + "\n" + e);
		}
		return result;
	}

	static string MakeXmlFileHeader (string id)
	{
		return HEADER_SEPARATOR + id + HEADER_SEPARATOR;
	}

}
