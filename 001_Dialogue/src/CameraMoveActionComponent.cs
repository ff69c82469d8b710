/*
 * Inspector component for camera moves that takes its target from a CameraHandle object in the
 * scene. GetAction reads the handle's transform and fov at the moment it is called. The component
 * reports a duration of 0 for a cut and its time for a blend, and it flags an error when no handle
 * is assigned. Context menu helpers line the handle and the scene camera up with each other, or
 * create a handle.
 */
using UnityEngine;

[AddComponentMenu("Camera/Cutscene/Actions/Move")]
public class CameraMoveActionComponent : AgentActionComponent {
	
	public CameraHandle handle = null;
	public CameraMoveActionType type = CameraMoveActionType.CUT_TO;
	public float time = 0f;
	
	public CurveID curve = CurveID.EASE_IN_OUT;
	
	public override AgentAction GetAction(){
		// The target is read from the handle at the moment the action is built, so later moves of
		// the handle do not change an action that already exists.
		return new CameraMoveAction(type, curve, handle.transform.position, handle.transform.rotation, handle.fov, time); 
	}
	
	public override float GetExecutionTime (ref Vector3 position) {
		// Runs without logging, so it only refreshes the error flag.
		CheckForErrors(false);
		
		switch(type) {
		case CameraMoveActionType.CUT_TO :
			return 0;
		case CameraMoveActionType.MORPH_TO :
			return time;
		default :
			Debug.LogWarning(string.Format("CameraMoveActionType {0} not handled", type));
			return 0;
		}
	}
	
	public override string GetLabel (bool adv) {
		string label = "Move Camera";
		
		if (adv) {
			label = string.Format("{0}: {1}", type, (handle != null) ? handle.name : "Missing handle");
		}
		
		return label;
	}
	
	protected override void OnValidate () {
		base.OnValidate();
		time = Mathf.Clamp(time, 0, Mathf.Infinity);
	}
	
	
	protected override void CheckForErrors (bool verbose) {
		// The flag is reset first so that assigning a handle clears an earlier error.
		error = false;
		if (type == CameraMoveActionType.CUT_TO || type == CameraMoveActionType.MORPH_TO) {
			if (handle == null) {
				error = true;
				if (verbose) {
					Debug.LogWarning(string.Format("No camera handle assigned to action"));
				}
			}
		}
	}
	
	#region Utilities
	
	[ContextMenu("Snap handle to View")]
	private void SnapToView () {
		if (handle != null) {
			handle.transform.position = CameraController.sceneCamera.transform.position;
			handle.transform.rotation = CameraController.sceneCamera.transform.rotation;
		}
	}
	
	[ContextMenu ("Snap view to handle")]
	private void SnapToHandle () {
		if (handle != null) {
			CameraController.sceneCamera.transform.position = handle.transform.position;
			CameraController.sceneCamera.transform.rotation = handle.transform.rotation;
		}
	}
	
	[ContextMenu ("Create new handle")]
	private void CreateHandle () {
		if (handle == null) {
			GameObject go = new GameObject("Camera Handle");
			go.transform.parent = this.transform;
			this.handle = go.AddComponent(typeof(CameraHandle)) as CameraHandle;
			SnapToView();
		} else {
			Debug.Log("This action already has a handle. If you wish to create a new then delete the reference to the old");	
		}
	}
	
	#endregion
}
