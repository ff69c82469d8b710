// Stand-in for the Unity engine's standard-asset helper for image effects: it hands the effect's numbers to the
// material and blits through it; nothing is drawn here.
using UnityEngine;

public static class ImageEffects
{
	public static void BlitWithMaterial(Material material, RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}

	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -angle), Vector3.one);
		material.SetMatrix("_RotationMatrix", rotationMatrix);
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		Graphics.Blit(source, destination, material);
	}
}
