using UnityEngine;

public partial class CameraBehaviour {

	/// <summary>
	/// Eases the camera from where it was when the behaviour started into the given position, rotation and fov,
	/// taking lerpTime seconds. With no lerpTime the values are left as they are.
	/// </summary>
	protected void EaseIntoPosition (ref Vector3 position, ref Quaternion rotation, ref float fov) {

		if(lerpTime > 0f) {
			float t = Mathf.SmoothStep(0f, 1f, (Time.time - startTime) / lerpTime);

			position 	= Vector3.Lerp(startPosition, position, t);
			rotation 	= Quaternion.Lerp(startRotation, rotation, t);
			fov 		= Mathf.Lerp(startFov, fov, t);
		}
	}
}
