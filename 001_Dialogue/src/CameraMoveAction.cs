/*
 * Moves the scene camera either in one cut or by blending from where the camera currently is to a
 * target position, rotation and field of view over a set time. For a blend, Init records the
 * camera's starting state and a finish time, and each Execute places the camera at a point between
 * start and target. The action is done once Time.time reaches the finish time. The storage
 * properties save elapsed and remaining time as durations, so a restored blend continues from the
 * same fraction.
 */
using UnityEngine;
using System.Collections;
public class CameraMoveAction : AgentAction {
	
	public CameraMoveActionType type = CameraMoveActionType.CUT_TO;
	public CurveID curve = CurveID.EASE_IN_OUT;
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public float fov = 47;
	public float time = 0;
	
	/// <summary>
	/// Left at -1 for a cut, so Execute finishes the action on its first call.
	/// </summary>
	private float timeToPop = -1;
	/// <summary>
	/// Start values are captured in Init and are the blend's origin; they are only meaningful for
	/// MORPH_TO.
	/// </summary>
	private float startTime = 0f;
	private Vector3 startPosition = Vector3.zero;
	private Quaternion startRotation = Quaternion.identity;
	private float startFov = 47f;
	
	public CameraMoveAction() : this(CameraMoveActionType.CUT_TO, CurveID.EASE_IN_OUT, Vector3.zero, Quaternion.identity, 47f, 0f) {}
	
	public CameraMoveAction(CameraMoveActionType type, CurveID curve, Vector3 position, Quaternion rotation, float fov, float time) {
		this.type = type;
		this.curve = curve;
		this.position = position;
		this.rotation = rotation;
		this.fov = fov;
		this.time = time;
	}
	
	public override void Init (Agent agent) {
		base.Init (agent);
		
		switch (type) {
			case CameraMoveActionType.CUT_TO :
				CameraController.get.CutTo(position, rotation, fov);
				break;
			case CameraMoveActionType.MORPH_TO :
				//StartMove
				startTime = Time.time;
				startPosition = CameraController.get.position;
				startRotation = CameraController.get.rotation;
				startFov = CameraController.get.fieldOfView;
				timeToPop = Time.time + time;
				break;
			default :
				Debug.LogWarning("CameraMoveActionType not handled: " + type);
				break;
		}
	}
	
	public override void Execute (Agent agent) {
		base.Execute (agent);
		
		switch (type) {
			case CameraMoveActionType.CUT_TO :
				break;
			case CameraMoveActionType.MORPH_TO :
				ResponseCurve curve = ResponseCurves.get[this.curve];
				// Fraction of the blend elapsed, e.g. startTime 4, time 2 and Time.time 5 give
				// 0.5.
				float percent = (Time.time - startTime) / time;
				// With no curve registered for the ID, the blend is linear.
				percent = (curve != null) ? curve[percent] : percent;
				
				// Unity's Lerp functions clamp their factor to 0..1, so a late frame past the end
				// holds the camera at the target.
				CameraController.get.CutTo(	Vector3.Lerp(startPosition, position, percent), 
											Quaternion.Lerp(startRotation, rotation, percent),
											Mathf.Lerp(startFov, fov, percent));
				break;
			default :
				Debug.LogWarning("CameraMoveActionType not handled: " + type);
				break;
		}
		
		if (Time.time >= timeToPop) {
			isDone = true;
		}
	}
	
	public float GetExecutionTimeRemaining () {
		return Mathf.Max(0, timeToPop - Time.time);
	}
	
	public override string ToString () {
		return string.Format("CameraMoveAction: type {0}, fov {1}, time {2}, position {3}, rotation {4}", type, fov, time, position, rotation);
	}
	
	public override string storageID {
		get {
			return this.GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = started;
			hash["type"] = type;
			hash["curve"] = curve;
			hash["position"] = position;
			hash["rotation"] = rotation;
			hash["fov"] = fov;
			hash["time"] = time;
			hash["waitTime"] = GetExecutionTimeRemaining();
			// Stored as elapsed time, not as an absolute start, so it can be reapplied to the
			// clock at load time.
			hash["executionTime"] = Time.time - startTime;
			hash["startPosition"] = startPosition;
			hash["startRotation"] = startRotation;
			hash["startFov"] = startFov;
			
			return hash;
		}
		set {
			started = (bool)value["started"];
			// The value is unboxed as an int before it is converted to the enum.
			type = (CameraMoveActionType)(int)value["type"];
			curve = (CurveID)value["curve"];
			position = (Vector3)value["position"];
			rotation = (Quaternion)value["rotation"];
			fov = (float)value["fov"];
			time = (float)value["time"];
			timeToPop = (float)value["waitTime"] + Time.time;			
			// Example: 0.8 seconds elapsed, restored at Time.time 20, gives startTime 19.2, so the
			// blend resumes at the same fraction.
			startTime = Time.time - (float)value["executionTime"];
			startPosition = (Vector3)value["startPosition"];
			startRotation = (Quaternion)value["startRotation"];
			startFov = (float)value["startFov"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable hash = new Hashtable();
			hash["started"] = false;
			hash["type"] = CameraMoveActionType.CUT_TO;
			hash["curve"] = CurveID.EASE_IN_OUT;
			hash["position"] = Vector3.zero;
			hash["rotation"] = Quaternion.identity;
			hash["fow"] = 60f;
			hash["time"] = 0f;
			hash["waitTime"] = 0f;
			hash["startTime"] = 0;
			hash["startPosition"] = Vector3.zero;
			hash["startRotation"] = Quaternion.identity;
			hash["startFov"] = 47;
			return hash;
		}
	}
}

public class CameraMoveAction_Storage {
}
