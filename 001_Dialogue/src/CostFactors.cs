/*
 * Four per-channel cost weights that convert implicitly to and from a Vector4 in red, green, blue,
 * black (x, y, z, w) order, with each weight defaulting to 1.
 */
using UnityEngine;

// Cost factors for the diferents channels
[System.Serializable]
public class CostFactors {
	public float red;
	public float green;
	public float blue;
	public float black;
	
	public CostFactors() {
		red = 1.0f;
		green = 1.0f;
		blue = 1.0f;
		black = 1.0f;
	}
	
	public CostFactors(Vector4 v) {
		red = v.x;
		green = v.y;
		blue = v.z;
		black = v.w;
	}

	/// <summary>
	/// Goes through a Vector4 and a new instance, so changing the copy leaves this one unchanged.
	/// </summary>
	public CostFactors Copy() {
		Vector4 v = new Vector4(red, green, blue, black);
		return new CostFactors(v);
	}

	public static implicit operator Vector4(CostFactors f) {
		return new Vector4(f.red, f.green, f.blue, f.black);
	}
	
	public static implicit operator CostFactors(Vector4 v) {
		return new CostFactors(v);
	}
}
