/*
 * Shows, hides, enables or disables every object that carries a given tag, completing within Init.
 * It finds the tagged objects. For each one, it sets the enabled flag on all renderers, or on all
 * MonoBehaviours, found in that object and its children, depending on the manipulation type.
 */
using System.Collections;

using UnityEngine;

public class ManipulateObjectAction : AgentAction {
	public ObjectManipulationType type;
	public string objectTag = "";
	public ManipulateObjectAction() : this(ObjectManipulationType.SHOW, "") {}	
	public ManipulateObjectAction(ObjectManipulationType type, string objectTag) {
		this.type = type;
		this.objectTag = objectTag;
	}
	
	public override void Init(Agent agent)
	{
		base.Init(agent);
		
		// When nothing matches, the array is empty, so nothing changes and the action still
		// completes.
		GameObject[] objectsToManipulate = GameObject.FindGameObjectsWithTag(objectTag);
		
		foreach(GameObject objectToManipulate in objectsToManipulate)
		{
		
			switch(type)
			{
				
				case ObjectManipulationType.SHOW:
				{
					// SHOW and HIDE change only Renderer visibility and leave scripts running.
					foreach(Renderer renderer in objectToManipulate.GetComponentsInChildren(typeof(Renderer)))
					{
						renderer.enabled = true;
					}
				}
				break;
				
				case ObjectManipulationType.HIDE:
				{
					foreach(Renderer renderer in objectToManipulate.GetComponentsInChildren(typeof(Renderer)))
					{
						renderer.enabled = false;
					}
				}
				break;
				
				case ObjectManipulationType.ENABLE:
				{
					// ENABLE and DISABLE toggle every MonoBehaviour returned for the object,
					// including any on the tagged object itself.
					foreach(MonoBehaviour monoBehaviour in objectToManipulate.GetComponentsInChildren(typeof(MonoBehaviour)))
					{
						monoBehaviour.enabled = true;
					}
				}
				break;
				
				case ObjectManipulationType.DISABLE:
				{
					foreach(MonoBehaviour monoBehaviour in objectToManipulate.GetComponentsInChildren(typeof(MonoBehaviour)))
					{
						monoBehaviour.enabled = false;
					}
				}
				break;
				
				default:
				{
					// An unhandled type logs a warning once per matched object, with the agent as
					// the log context.
					Debug.LogWarning(string.Format("ObjectManipulationType type {0} not handled", type), agent);
				}
				break;
			}
		}
		
		isDone = true;
	}
	
	public override string ToString ()
	{
		return string.Format("ManipulateObjectAction: type {0}, objectTag {1}", type, objectTag);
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
			
			// The enum is stored as is and cast straight back on load.
			newData["type"] = type;
			newData["objectTag"] = objectTag;
			
			return newData;
		} set {
			started = (bool)value["started"];
			
			type = (ObjectManipulationType)value["type"];
			objectTag = (string)value["objectTag"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			
			newData["type"] = ObjectManipulationType.SHOW;
			newData["objectTag"] = "";
			
			return newData;
		}
	}
}
