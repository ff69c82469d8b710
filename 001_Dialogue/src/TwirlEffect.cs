/*
 * Twists each camera frame around center through the base-class material, handing angle, center
 * and radius to a shared distortion routine. The default radius is 0.3 of the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Twirl")]
public class TwirlEffect : ImageEffectBase {
	public Vector2 radius = new Vector2(0.3f, 0.3f);
	public float angle = 50;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		ImageEffects.RenderDistortion(material, source, destination, angle, center, radius);
	}
}
