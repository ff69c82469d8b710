/*
 * Shakes the camera by offsetting it on each Apply with Perlin noise on three axes, scaled per
 * axis by magnitude. The noise is sampled at elapsed time multiplied by speed. The first Apply
 * creates the noise generators and records the start time. Their seeds come from clock ticks
 * shifted by different amounts, so the three axes move differently.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShakeCamera : CameraEffect {

	public Vector3 magnitude = Vector3.zero;
	public float speed;

	private Perlin xAxis;
	private Perlin yAxis;
	private Perlin zAxis;

	private float startTime;

	public ShakeCamera (Vector3 magnitude, float speed) {
		this.magnitude = magnitude;
		this.speed = speed;
	}

	protected override void Init (CameraController camera) {

		base.Init(camera);

		startTime = Time.time;

		xAxis = new Perlin((int)(DateTime.Now.Ticks >> 1));
		yAxis = new Perlin((int)(DateTime.Now.Ticks >> 2));
		zAxis = new Perlin((int)(DateTime.Now.Ticks >> 3));
	}

	public override void Apply (CameraController camera) {
		
		base.Apply(camera);

		float offsetX = xAxis.Noise((Time.time - startTime) * speed) * magnitude.x;
		float offsetY = yAxis.Noise((Time.time - startTime) * speed) * magnitude.y;
		float offsetZ = zAxis.Noise((Time.time - startTime) * speed) * magnitude.z;

        // Translate moves in the camera's local space by default, adding to whatever pose the
        // camera has this frame.
        camera.cachedTransform.Translate(offsetX, offsetY, offsetZ);
    }
}
