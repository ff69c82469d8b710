/*
 * Serializable set of camera placement values for one conversation shot; the constructor sets
 * every field except fov, which keeps its default of 47.
 */
using UnityEngine;

[System.Serializable]
public class ConversationCameraAngle {
	public string name = "CameraAngle";
	public float height;
	public float zenith;
	public float azimuth;
	public float fov = 47;
	public bool mirror;
	
	public float center = 0.5f;
	public float distance = 2.0f;
	public bool use;

	public ConversationCameraAngle(
			string name,
			float center,
			float height,
			float distance,
			float zenith, 
			float azimuth,
			bool mirror,
			bool use) {
		this.name = name;
		this.center = center;
		this.height = height;
		this.distance = distance;
		this.zenith = zenith;
		this.azimuth = azimuth;
		this.mirror = mirror;
		this.use = use;
	}
}
