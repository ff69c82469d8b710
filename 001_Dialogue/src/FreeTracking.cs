/*
 * Each Execute, once a player exists, orbits the camera spherically around the player's position
 * and forces the stored field of view. That value defaults to 47 and is saved along with the base
 * state.
 */
using System.Collections;
using UnityEngine;

public class FreeTracking : CameraBehaviour, IStorable {

	public FreeTracking() : this(47f) { }
	//default constructor

	private float fov = 47f;

	public FreeTracking (float fov) {
		this.fov = fov;
	}

	public override void Execute (CameraController camera) {

		base.Execute(camera);
		if(Player.get != null) {

			camera.CutToSpherical(Player.get.position);
			camera.fieldOfView = fov;
		}
	}

	public override Hashtable storageData {
		get {
			Hashtable ht = base.storageData;

			ht["fov"] = fov;

			return ht;
		}
		set {
			base.storageData = value;
			fov	= (float)value["fov"];
		}
	}

	public override Hashtable storageDataDefaults {
		get {
			Hashtable ht = base.storageDataDefaults;

			ht["fov"] = 47f;

			return ht;
		}
	}
}
