/*
 * Turns a box collider into a trigger. When the player layer enters it, stays in it or leaves it,
 * as triggerType selects, the trigger checks a condition on an InfoController variable and sends
 * the signal "s_" plus state. A variable named after the GameObject records each firing, so
 * oneShot triggers fire once.
 */
using UnityEngine;

[AddComponentMenu("Wiring/TriggerBox")]
[RequireComponent(typeof(BoxCollider))]
public class TriggerBox : MonoBehaviour 
{
	public AREA_TRIGGER_TYPE triggerType = AREA_TRIGGER_TYPE.ENTER;
	public AREA_TRIGGER_CONDITION condition = AREA_TRIGGER_CONDITION.NONE;
	public float value = 0.0f;
	public MouseCursor cursor = MouseCursor.NONE;
	public string state = "";
	public string variable = "";
	public bool oneShot = true;
	
	void Start()
	{
		BoxCollider collider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		if(collider)
		{
			// Moves the object to the trigger layer and makes the collider a trigger so the
			// OnTrigger callbacks run.
			gameObject.layer = Globals.TriggerBoxLayer;
			collider.isTrigger = true;
		}
		
	}
	
	void OnTriggerEnter(Collider other) 
	{
		// don't act on collisions with anything other than the player..
		if(triggerType == AREA_TRIGGER_TYPE.ENTER && other.gameObject.layer == Globals.PlayerLayer)
		{	
			Fire();
		}
	}
	
	void OnTriggerStay(Collider other) 
	{
		if(triggerType == AREA_TRIGGER_TYPE.STAY && other.gameObject.layer == Globals.PlayerLayer)
			Fire();
	}
	
	void OnTriggerExit(Collider other) 
	{	
		if(triggerType == AREA_TRIGGER_TYPE.EXIT && other.gameObject.layer == Globals.PlayerLayer)
			Fire();
	}
	
	bool fire
	{
		get
		{
			// Both the set flag and a float value of variable are read up front; condition decides
			// which one matters, and EQUAL compares approximately.
			bool fired = InfoController.get.IsVariableSet("trigger_" + name + "_fired");
			
			bool variableSet = InfoController.get.IsVariableSet(variable);
			float variableValue = InfoController.get.GetVariable<float>(variable);
			
			// Only fire if conditions are met...
			if(
				condition == AREA_TRIGGER_CONDITION.NONE ||
				
				(condition == AREA_TRIGGER_CONDITION.IF && variableSet == true) ||
				(condition == AREA_TRIGGER_CONDITION.IF_NOT && variableSet == false) ||
				
				(condition == AREA_TRIGGER_CONDITION.GREATER_THEN && variableValue > value) ||
				(condition == AREA_TRIGGER_CONDITION.LESS_THEN && variableValue < value) ||
				(condition == AREA_TRIGGER_CONDITION.EQUAL && Mathf.Approximately(variableValue,value))
			)
			{
				// if one shot, then don't fire
				if(!fired || !oneShot)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public void Fire()
	{
		if(fire)
		{
			// This flag is what blocks later firing when oneShot is true; it is keyed by name, so
			// triggers sharing a name share it.
			InfoController.get.SetVariable("trigger_" + name + "_fired");
			GameController.get.SendSignal("s_" + state);
		}
	}
	
	void OnDrawGizmos()
	{
		BoxCollider collider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		if(collider)
		{
			// In the editor, draws the box in the object's rotation as a faint fill with a
			// stronger outline.
			GizmoUtilities.DrawCube(transform.TransformPoint(collider.center),collider.size,transform.rotation, Color.black, 0.4f);
			GizmoUtilities.DrawWireCube(transform.TransformPoint(collider.center),collider.size,transform.rotation, Color.black, 0.8f);
		}
	}
}
