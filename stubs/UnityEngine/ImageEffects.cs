// Stand-in for the Unity engine's standard-asset helper for image effects: it blits through the effect's material;
// nothing is drawn here.
using UnityEngine;

public static class ImageEffects
{
	public static void BlitWithMaterial(Material material, RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, material);
	}

	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		Graphics.Blit(source, destination, material);
	}
}
