/*
 * Smooths the camera by easing its position, rotation and field of view toward the values the
 * controller computed.
 */
using UnityEngine;

public class SmoothCamera : CameraEffect {
	public SmoothCamera(float lerpFactor) {
		// A factor of 1 follows the target exactly, while 0 freezes the camera at its Init pose.
		this.lerpFactor = Mathf.Clamp01(lerpFactor);
	}

    private float fieldOfView;
    private Vector3 position = Vector3.zero;
    private Quaternion rotation = Quaternion.identity;
    private float lerpFactor = 1.0f;

    protected override void Init(CameraController camera) {
        base.Init(camera);
        // Seeds the smoothed state from the current camera, so the first Apply doesn't ease in
        // from the origin.
        this.position = camera.position;
        this.rotation = camera.rotation;
        this.fieldOfView = camera.fieldOfView;
    }
    
    public override void Apply(CameraController camera) {
        base.Apply(camera);

        // Each call covers the given fraction of the remaining distance. Starting at 0 with a
        // target of 10 and a factor of 0.25, the position goes to 2.5, then 4.375.
        this.position = Vector3.Lerp(this.position, camera.position, this.lerpFactor);
        this.rotation = Quaternion.Slerp(this.rotation, camera.rotation, this.lerpFactor);
        this.fieldOfView = Mathf.Lerp(this.fieldOfView, camera.fieldOfView, this.lerpFactor);

        camera.position = this.position;
        camera.rotation = this.rotation;
        camera.fieldOfView = this.fieldOfView;
    }
}
