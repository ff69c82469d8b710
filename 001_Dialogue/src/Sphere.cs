using UnityEngine;

/// <summary>
/// A sphere given by its center and radius
/// </summary>
public struct Sphere
{
	public Vector3 center;
	public float radius;

	public Sphere(Vector3 center, float radius) {
		this.center = center;
		this.radius = radius;
	}
}
