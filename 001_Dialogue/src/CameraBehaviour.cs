/*
 * Shared state for camera behaviours: the first Execute captures the camera's position, rotation,
 * field of view and the start time. storageData saves that state together with lerpTime. The start
 * time is saved as elapsed seconds rather than as Time.time, so a restore rebuilds it from the
 * current clock. For example, 3 s elapsed at save and a restore at Time.time 100 gives startTime
 * 97.
 */
using System.Collections;
using UnityEngine;

public partial class CameraBehaviour : IStorable {

	protected bool started = false;

	protected Vector3 startPosition = Vector3.zero;
	protected Quaternion startRotation = Quaternion.identity;
	protected float startFov = 47f;

	public float startTime = 0f;
	protected float lerpTime = 0f;

	protected virtual void Init (CameraController camera) {

		started = true;

		startPosition 	= camera.position;
		startRotation 	= camera.rotation;
		startFov 		= camera.fieldOfView;

		startTime = Time.time;
	}

	/// <summary>
	/// Subclasses call this first, so Init runs exactly once before their own per-frame logic.
	/// </summary>
	public virtual void Execute (CameraController camera) {
		if(!started) {
			Init(camera);
		}
	}

	public string storageID {
		get {
			return this.GetType().ToString();
		}
	}

	public virtual Hashtable storageData {
		get {
			Hashtable ht = new Hashtable();

			ht["started"] = started;
			ht["startPosition"] = startPosition;
			ht["startRotation"] = startRotation;
			ht["startFov"] = startFov;

			if(started) {
				ht["timeElapsed"] = Time.time - startTime;
			}

			ht["lerpTime"] = lerpTime;

			return ht;
		}
		set {
			started 		= (bool)	value["started"];
			startPosition 	= (Vector3)	value["startPosition"];
			startRotation 	= (Quaternion)value["startRotation"];
			startFov 		= (float)	value["startFov"];

			// timeElapsed is written only when started is true, so it is read only under the same
			// condition.
			if(started) {
				startTime = Time.time - (float)value["timeElapsed"];
			}

			lerpTime 		= (float)	value["lerpTime"];
		}
	}

	public virtual Hashtable storageDataDefaults {
		get {
			Hashtable ht = new Hashtable();

			ht["started"] = false;
			ht["startPosition"] = Vector3.zero;
			ht["startRotation"] = Quaternion.identity;
			ht["startFov"] = 47f;
			ht["lerpTime"] = 0f;

			return ht;
		}
	}
}
