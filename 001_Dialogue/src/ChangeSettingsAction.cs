/*
 * Applies a one-shot change to global settings and to a named variable, then completes at once.
 * Init can toggle whether the mouse controller allows movement and can run one of four variable
 * operations through the info controller. Only started and canMove are written to storage.
 */
using System.Collections;

using UnityEngine;

public class ChangeSettingsAction : AgentAction {
	public SettingsValue canMove;
	public VariableOperation operation;
	public string variable = "";
	public float value;
	
	//Defaults: No change
	public ChangeSettingsAction(SettingsValue canMove) : this(canMove, VariableOperation.SET, "", 0f) {}
	public ChangeSettingsAction(VariableOperation operation, string variable, float value) : this(SettingsValue.UNCHANGED, operation, variable, value) {}
	public ChangeSettingsAction(SettingsValue canMove, VariableOperation operation, string variable, float value) {
		this.canMove = canMove;
		this.operation = operation;
		this.variable = variable;
		this.value = value;
	}
	
	override public void Init(Agent agent)
	{
		base.Init(agent);
		
		// UNCHANGED leaves movement as it is; any other value sets canMove, which is true only for
		// TRUE.
		if(canMove != SettingsValue.UNCHANGED)
		{
			MouseController.get.canMove = (canMove == SettingsValue.TRUE);
		}
		
		// An empty variable name skips the operation. This is how the canMove-only constructor
		// avoids touching any variable.
		if(variable != "")
		{
			switch(operation)
			{
				case VariableOperation.SET:
					InfoController.get.SetVariable(variable);
					break;
				case  VariableOperation.CLEAR:
					InfoController.get.ClearVariable(variable);
					break;
				case VariableOperation.ASSIGN:
					InfoController.get.SetVariable(variable, value);
					break;
				case VariableOperation.MODIFY:
					InfoController.get.ModifyVariable(variable, value);
					break;
				default:
					Debug.LogWarning(string.Format("[{0}] operation not supported", operation));
					break;
			}
		}
		
		isDone = true;
	}
	
	public override string ToString ()
	{
		return string.Format("ChangeSettingsAction: canMove {0}", canMove.ToString());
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
			// Stored as an int and cast back through int on load.
			newData["canMove"] = (int)canMove;
			
			return newData;
		} set {
			started = (bool)value["started"];
			canMove = (SettingsValue)(int)value["canMove"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			newData["canMove"] = SettingsValue.UNCHANGED;
			
			return newData;
		}
	}
}
