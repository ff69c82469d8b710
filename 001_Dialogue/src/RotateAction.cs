/*
 * Turns an agent in a single step and completes within Init. Depending on the rotation type, the
 * agent faces a direction given as an angle, a fixed point, or an object found by tag. Unhandled
 * types log a warning.
 */
using System.Collections;

using UnityEngine;

public class RotateAction : AgentAction {
	public RotationType type;
	public float rotation;
	public Vector3 point = Vector3.zero;
	public string objectTag = "";
	
	public RotateAction() : this(RotationType.SET_ROTATION, 0f, Vector3.zero, "") {}
	public RotateAction(RotationType type, float rotation, Vector3 point, string objectTag) {
		this.type = type;
		this.rotation = rotation;
		this.point = point;
		this.objectTag = objectTag;
	}
	
	public override void Init(Agent agent)
	{
		base.Init(agent);
		
		switch(type)
		{
			case RotationType.SET_ROTATION:
				// Offsets the agent's position by the vector that Utilities.RadToVector3 builds
				// from the angle, so the agent faces along that direction.
				agent.LookAt(agent.position + Utilities.RadToVector3(rotation));
				break;
			case RotationType.LOOK_AT_POINT:
				agent.LookAt(point);
				break;
			case RotationType.LOOK_AT_OBJECT:
				// Only one object is used, even if several carry the tag.
				GameObject objectToLookAt = GameObject.FindWithTag(objectTag);
				if(objectToLookAt != null)
				{
					agent.LookAt(objectToLookAt.transform.position);
				}
				else if (Application.isEditor)
				{
					Debug.LogWarning(string.Format("Rotate couldn't find and object with tag {0}", objectTag), agent);
				}
				break;
			default:
				Debug.LogWarning(string.Format("Rotation type {0} not handled", type), agent);
				break;
		}
		
		isDone = true;
	}
	
	public override string ToString ()
	{
		return string.Format("RotateAction: type {0}, rotation {1}, point {2}, tag {3}", type, rotation, point, objectTag);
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
			
			// Enum and Vector3 values are stored directly and cast back on load.
			newData["type"] = type;
			newData["rotation"] = rotation;
			newData["point"] = point;
			newData["objectTag"] = objectTag;
			
			return newData;
		} set {
			started = (bool)value["started"];
			
			type = (RotationType)value["type"];
			rotation = (float)value["rotation"];
			point = (Vector3)value["point"];
			objectTag = (string)value["objectTag"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			
			newData["type"] = RotationType.SET_ROTATION;
			newData["rotation"] = 0f;
			newData["point"] = Vector3.zero;
			newData["objectTag"] = "";
			
			return newData;
		}
	}
}
