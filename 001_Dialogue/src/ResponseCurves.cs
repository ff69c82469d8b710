/*
 * Shared set of five named response curves, loaded from a Resources asset on first access, with an
 * indexer that maps each CurveID to its field.
 */
using UnityEngine;

public class ResponseCurves : MonoBehaviour {
	private static ResponseCurves instance;

	public ResponseCurve easeIn;
	public ResponseCurve easeOut;
	public ResponseCurve easeInOut;
	public ResponseCurve oscillateOut;
	public ResponseCurve bounceHard;

	public static ResponseCurves get {
		get {
			if (instance == null) {
				instance = Resources.Load("Standard/EditMode/ResponseCurves", typeof(ResponseCurves)) as ResponseCurves;
			}
			return instance;
		}
	}

	public ResponseCurve this[CurveID id] {
		get {
			switch(id) {
			// NONE returns null without a warning; any other unmapped ID also returns null but
			// logs a warning.
			case CurveID.NONE: return null;
			case CurveID.EASE_IN: return easeIn;
			case CurveID.EASE_OUT: return easeOut;
			case CurveID.EASE_IN_OUT: return easeInOut;
			case CurveID.OSCILLATE_OUT: return oscillateOut;
			case CurveID.BOUNCE_HARD: return bounceHard;
			}
			Debug.LogWarning (string.Format("No curve found for ID {0}", id));
			return null;
		}
	}
}
