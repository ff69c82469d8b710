/*
 * A fixed shot: each Execute cuts the singleton camera to the stored position, rotation and field
 * of view. These default to the origin, identity and 47, and are saved along with the base state.
 */
using System.Collections;
using UnityEngine;

public class ShowAngle : CameraBehaviour, IStorable {

	private Vector3 position = Vector3.zero;
	private Quaternion rotation = Quaternion.identity;
	private float fov = 47f;

	public ShowAngle () { } //default constructor

	public ShowAngle (Vector3 position, Quaternion rotation, float fov) {
		this.position = position;
		this.rotation = rotation;
		this.fov = fov;
	}

	public override void Execute (CameraController camera) {

		base.Execute(camera);

		// Uses CameraController.get rather than the camera parameter.
		CameraController.get.CutTo(position, rotation, fov);
	}

	public override Hashtable storageData {
		get {
			Hashtable ht = base.storageData;

			ht["position"] = position;
			ht["rotation"] = rotation;
			ht["fov"] = fov;

			return ht;
		}
		set {
			base.storageData = value;
			position		= (Vector3)		value["position"];
			rotation		= (Quaternion)	value["rotation"];
			fov				= (float)		value["fov"];
		}
	}

	public override Hashtable storageDataDefaults {
		get {
			Hashtable ht = base.storageDataDefaults;

			ht["position"] = Vector3.zero;
			ht["rotation"] = Quaternion.identity;
			ht["fov"] = 47f;

			return ht;
		}
	}
}
