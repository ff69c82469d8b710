/*
 * Shows a localized notification with an OK button and completes at once. It can also pause the
 * game until the button is pressed. The OK callback, RestoreTime, sets the time scale back to 1.
 */
using System.Collections;

using UnityEngine;

public class NotificationAction : AgentAction {
	public string notificationID = "";
	public bool freezeTime;
	
	public NotificationAction(string notificationID, bool freezeTime)
	{
		this.notificationID = notificationID;
		this.freezeTime = freezeTime;
	}
	
	public override void Init(Agent agent)
	{
		base.Init(agent);
		
		// Both texts are looked up by key in the localization table. The button calls RestoreTime
		// even when time was not frozen.
		GUIController.get.ShowNotification(Local.STR[notificationID], Notification.OKButton(Local.STR["OK"], RestoreTime));
		
		if(freezeTime) {
			// A zero time scale stops Time.time from advancing, which stalls time-based actions
			// until RestoreTime runs.
			Time.timeScale = 0f;
		}
		
		isDone = true;
	}
	
	public override string ToString ()
	{
		return string.Format("NotificationAction: NotificationID: {0}, FreezeTime: {1}", notificationID, freezeTime);
	}
	
	public static void RestoreTime()
	{
		Time.timeScale = 1f;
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
			newData["notificationID"] = notificationID;
			newData["freezeTime"] = freezeTime;
			
			return newData;
		} set {
			started = (bool)value["started"];
			notificationID = (string)value["notificationID"];
			freezeTime = (bool)value["freezeTime"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			newData["notificationID"] = "";
			newData["freezeTime"] = false;
			
			return newData;
		}
	}
}
