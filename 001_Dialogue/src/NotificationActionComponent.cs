/*
 * Configures an action that shows a notification by ID and can freeze time, labelled with that ID.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Notification")]
public class NotificationActionComponent : AgentActionComponent
{
	public string notificationID = "";
	public bool freezeTime = false;

	public override AgentAction GetAction()
	{
		return new NotificationAction(notificationID, freezeTime);
	}

	public override string GetLabel(bool adv)
	{
		return !adv ? "Notification" : "Show notification:" + notificationID; 
	}
}
