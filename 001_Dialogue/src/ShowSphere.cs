/*
 * Frames a sphere supplied by a delegate: each Execute sets the camera distance so the sphere fits
 * within the field of view, then orbits its center; a null delegate does nothing.
 */
using UnityEngine;

public class ShowSphere : CameraBehaviour {
	
	public ShowSphere () { } //default constructor

	public ShowSphere (GetEncapsulatingSphere getEncapsulatingSphere) {
		this.getEncapsulatingSphere = getEncapsulatingSphere;
	}

	public override void Execute (CameraController camera) {
		
		base.Execute(camera);
		
		if(getEncapsulatingSphere != null) {
			Sphere sphere = getEncapsulatingSphere();
			
			// Distance is radius / sin(fov/2); radius 2 with a 60° field of view gives 2 / 0.5 =
			// 4.
			float distance = sphere.radius / Mathf.Abs(Mathf.Sin((CameraController.get.fieldOfView * Mathf.Deg2Rad) / 2));
			
			CameraController.get.distance = distance;
			
			camera.CutToSpherical(sphere.center);
		}
	}

	private GetEncapsulatingSphere getEncapsulatingSphere;

	public delegate Sphere GetEncapsulatingSphere ();
}
