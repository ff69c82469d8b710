/*
 * Blends the camera between two camera-area handles according to the player's place along the line
 * between them. Position, rotation and field of view are captured from the handles at
 * construction. Each Execute measures the player against the segment between the two offset
 * positions and clamps the result to 0..1. It then interpolates all three values by that factor,
 * passes them through EaseIntoPosition and cuts the singleton camera there. All fields are saved
 * with the base state.
 */
using System.Collections;
using UnityEngine;

public class InterpolatePosition : CameraBehaviour, IStorable {

	protected Vector3 position1 = Vector3.zero;
	protected Vector3 position2 = Vector3.zero;
	protected Quaternion rotation1 = Quaternion.identity;
	protected Quaternion rotation2 = Quaternion.identity;
	protected float fov1 = 47f;
	protected float fov2 = 47f;
	protected Vector3 offset1 = Vector3.zero;
	protected Vector3 offset2 = Vector3.zero;

	public InterpolatePosition () {
		//default constructor
	}

	public InterpolatePosition (
		CameraAreaHandle	camera1, 
		CameraAreaHandle	camera2) : this(camera1, Vector3.zero, camera2, Vector3.zero) {

	}

	public InterpolatePosition (
		CameraAreaHandle 	camera1, 
		CameraAreaHandle 	camera2,
		float 				lerpTime
		) : this(camera1, Vector3.zero, camera2, Vector3.zero, lerpTime) { }


	public InterpolatePosition (
		CameraAreaHandle 	camera1, 
		Vector3 			offset1,
		CameraAreaHandle 	camera2,
		Vector3 			offset2
		) : this(camera1, offset1, camera2, offset2, 0f) { }

	public InterpolatePosition (
		CameraAreaHandle 	camera1, 
		Vector3 			offset1,
		CameraAreaHandle 	camera2,
		Vector3 			offset2,
		float 				lerpTime) {

		// If either handle is null, every field keeps its default (zero positions, identity
		// rotations, field of view 47) and lerpTime stays 0.
		if(camera1 != null && camera2 != null) {
			position1 = camera1.transform.position;
			rotation1 = camera1.transform.rotation;
			fov1 = camera1.fov;
			this.offset1 = offset1;

			position2 = camera2.transform.position;
			rotation2 = camera2.transform.rotation;
			fov2 = camera2.fov;
			this.offset2 = offset2;
			
			this.lerpTime = lerpTime;
		}
	}

	public override void Execute (CameraController camera) {
		
		base.Execute(camera);
		if(Player.get != null) {
			// The offsets shift only the measuring line, not the poses being blended; after
			// clamping, 0 gives the first handle's pose and 1 the second's, and the camera holds
			// an end pose beyond either end.
			float lerp = Utilities.PointLinePosition(Player.get.position, position1 + offset1, position2 + offset2);
			lerp = Mathf.Clamp01(lerp);

			// A per-component lerp: x running from 0 to 10 at factor 0.3 gives 3.
			Vector3 currentPosition = 
				new Vector3(
					Mathf.Lerp(position1.x, position2.x, lerp),
					Mathf.Lerp(position1.y, position2.y, lerp),
					Mathf.Lerp(position1.z, position2.z, lerp)
				);

			Quaternion currentRotation = Quaternion.Lerp(rotation1, rotation2, lerp);

			float currentFov = Mathf.Lerp(fov1, fov2, lerp);
			
			// The three values are passed by ref, so they can be adjusted before the cut.
			EaseIntoPosition(ref currentPosition, ref currentRotation, ref currentFov);

			// Cuts the singleton camera rather than the camera parameter.
			CameraController.get.CutTo(currentPosition, currentRotation, currentFov);
		}
	}

	public override Hashtable storageData {
		get {
			Hashtable ht = base.storageData;

			ht["position1"] = position1;
			ht["position2"] = position2;
			ht["rotation1"] = rotation1;
			ht["rotation2"] = rotation2;

			ht["fov1"] = fov1;
			ht["fov2"] = fov2;

			ht["offset1"] = offset1;
			ht["offset2"] = offset2;

			return ht;
		}
		set {

			// Base fields are restored first; every key read here must exist in the table, or the
			// unboxing casts fail.
			base.storageData = value;
			position1 = (Vector3)	value["position1"];
			position2 = (Vector3)	value["position2"];
			rotation1 = (Quaternion)value["rotation1"];
			rotation2 = (Quaternion)value["rotation2"];

			fov1 = (float)value["fov1"];
			fov2 = (float)value["fov2"];

			offset1 = (Vector3)		value["offset1"];
			offset2 = (Vector3)		value["offset2"];

		}
	}

	public override Hashtable storageDataDefaults {
		get {
			Hashtable ht = base.storageDataDefaults;

			ht["position1"] = Vector3.zero;
			ht["position2"] = Vector3.zero;
			ht["rotation1"] = Quaternion.identity;
			ht["rotation2"] = Quaternion.identity;

			ht["fov1"] = 47f;
			ht["fov2"] = 47f;

			ht["offset1"] = Vector3.zero;
			ht["offset2"] = Vector3.zero;

			return ht;
		}
	}
}
