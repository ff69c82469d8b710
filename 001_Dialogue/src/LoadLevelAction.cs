/*
 * Moves from the current scene to another level as a single action that finishes inside its own
 * Init. It first signals that the current level is exiting. It then asks the level loader to load
 * the target, passing a localized background texture when a name is given.
 */
using System.Collections;

using UnityEngine;

public class LoadLevelAction : AgentAction {
	private string level = "";
	private string backgroundName = "";
	public LoadLevelAction() : this("") {}
	public LoadLevelAction(string level) : this(level, "") {}
	public LoadLevelAction(string level, string backgroundName) {
		this.level = level;
		this.backgroundName = backgroundName;
	}
	
	public override void Init(Agent agent)
	{
		base.Init(agent);
		
		// The exit signal is built from the loaded level's name; for example, level Town sends
		// s_TownExit. It is sent before loading starts.
		GameController.get.SendSignal("s_" + Application.loadedLevelName + "Exit");
		// A name made only of spaces counts as empty and yields no texture. A lookup that returns
		// nothing also falls back to the plain Load call.
		Texture2D background = (backgroundName.Replace(" ", "") == "") ? null : LocalizationController.get.GetTexture2DByName(backgroundName);
		if(background) {
			LevelLoader.get.Load(level, background);
		} else {
			LevelLoader.get.Load(level);
		}
		
		isDone = true;
	}
	
	public override void Done(Agent agent)
	{
		base.Done(agent);
	}
	
	public override string ToString ()
	{
		return string.Format("LoadLevelAction: Level: {0}, Background Name {1}", level, backgroundName);
	}
	
	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable newData = new Hashtable();	
			
			newData["started"] = started;
			newData["level"] = level;
			newData["backgroundName"] = backgroundName;
			
			return newData;
		} set {
			started = (bool)value["started"];
			level = (string)value["level"];
			backgroundName = (string)value["backgroundName"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			newData["level"] = "";
			newData["backgroundName"] = "";
			
			return newData;
		}
	}
}
