using UnityEngine;

/// <summary>
/// One dimensional Perlin (gradient) noise: a smooth random wave between about -1 and 1 that passes through 0 at every whole number.
/// The same seed gives the same wave.
/// </summary>
public class Perlin
{
	private const int size = 256;

	/// <summary>
	/// The slope of the wave at each whole number (repeating every size numbers)
	/// </summary>
	private float[] gradients;

	public Perlin(int seed) {
		System.Random random = new System.Random(seed);

		gradients = new float[size];
		for(int i = 0; i < size; ++i) {
			gradients[i] = (float)(random.NextDouble() * 2.0 - 1.0);
		}
	}

	public float Noise(float x) {
		int x0 = Mathf.FloorToInt(x);
		float t = x - x0;

		// The contributions of the gradients at the whole numbers on either side
		float v0 = gradients[x0 & (size - 1)] * t;
		float v1 = gradients[(x0 + 1) & (size - 1)] * (t - 1f);

		// 6t^5 - 15t^4 + 10t^3, so the wave is smooth where the pieces meet
		float fade = t * t * t * (t * (t * 6f - 15f) + 10f);

		// A single piece reaches at most 0.5, scale it to about -1..1
		return 2f * (v0 + fade * (v1 - v0));
	}
}
