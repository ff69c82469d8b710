using UnityEngine;

/// <summary>
/// Maps an input (like the part of a camera move that is done, from 0 to 1) to an output through keys,
/// going in a straight line from one key to the next. Inputs before the first key or after the last one get the value of that key.
/// </summary>
[System.Serializable]
public class ResponseCurve
{
	/// <summary>
	/// The input of each key, rising
	/// </summary>
	public float[] times = new float[0];
	/// <summary>
	/// The output of each key
	/// </summary>
	public float[] values = new float[0];

	/// <summary>
	/// The output of the curve for the input. A curve without keys gives the input back.
	/// </summary>
	public float this[float time] {
		get {
			if(times.Length == 0) {
				return time;
			}
			if(time <= times[0]) {
				return values[0];
			}
			for(int i = 1; i < times.Length; ++i) {
				if(time <= times[i]) {
					return Mathf.Lerp(values[i - 1], values[i], (time - times[i - 1]) / (times[i] - times[i - 1]));
				}
			}
			return values[values.Length - 1];
		}
	}
}
