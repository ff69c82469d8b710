/*
 * Wraps Unity's Gizmos drawing calls in overloads that take 2D or 3D input plus a trailing list of
 * optional style arguments. Every drawing method goes through SetupGizmo, which sets the shared
 * Gizmos color and matrix, then draws, then calls RestoreGizmo to put back the color and matrix
 * saved during setup. The 2D overloads convert their input with Utilities.Vector2ToVector3 and
 * forward to the 3D versions.
 */
using UnityEngine;

public static class GizmoUtilities {
	public static void DrawRay(Vector2 from, Vector2 direction, params object[] optionals){
		DrawRay(Utilities.Vector2ToVector3(from), Utilities.Vector2ToVector3(direction), optionals);
	}
	public static void DrawRay(Vector3 from, Vector3 direction, params object[] optionals){
		DrawLine(from, from + direction, optionals);
	}
	public static void DrawLine(Vector2 from, Vector2 to, params object[] optionals){
		DrawLine(Utilities.Vector2ToVector3(from), Utilities.Vector2ToVector3(to), optionals);
	}	
	/// <summary>
	/// Lines are set up with a zero position, so a Quaternion optional rotates both endpoints about
	/// the world origin rather than about the line itself.
	/// </summary>
	public static void DrawLine(Vector3 from, Vector3 to, params object[] optionals){
		SetupGizmo(Vector3.zero, optionals);
		Gizmos.DrawLine(from, to);
		RestoreGizmo();
	}
	public static void DrawCube(Bounds bounds, params object[] optionals){
		DrawCube(bounds.center, bounds.size, optionals);
	}
	public static void DrawCube(Vector3 center, float size , params object[] optionals){
		Vector3 size_ = new Vector3(size, size, size);
		
		DrawCube(center, size_, optionals);
	}
	/// <summary>
	/// The center goes into the gizmo matrix and the cube is drawn at the local origin, so a
	/// rotation optional turns the cube about its own center.
	/// </summary>
	public static void DrawCube(Vector3 center, Vector3 size, params object[] optionals){
		SetupGizmo(center, optionals);
		Gizmos.DrawCube(Vector3.zero, size);
		RestoreGizmo();
	}
	public static void DrawWireCube(Bounds bounds, params object[] optionals){
		DrawWireCube(bounds.center, bounds.size, optionals);
	}
	public static void DrawWireCube(Vector3 center, float size, params object[] optionals){
		Vector3 size_ = new Vector3(size, size, size);
		
		DrawWireCube(center, size_, optionals);
	}
	public static void DrawWireCube(Vector3 center, Vector3 size, params object[] optionals){
		SetupGizmo(center, optionals);
		Gizmos.DrawWireCube(Vector3.zero, size);
		RestoreGizmo();
	}
	public static void DrawSphere(Vector3 center, float radius, params object[] optionals){
		SetupGizmo(center, optionals);
		Gizmos.DrawSphere(Vector3.zero, radius);
		RestoreGizmo();
	}
	public static void DrawWireSphere(Vector2 center, float radius, params object[] optionals){
		DrawWireSphere(Utilities.Vector2ToVector3(center), radius, optionals);
	}
	public static void DrawWireSphere(Vector3 center, float radius, params object[] optionals){
		SetupGizmo(center, optionals);
		Gizmos.DrawWireSphere(Vector3.zero, radius);
		RestoreGizmo();
	}
	public static void DrawPoints(Polygon points, params object[] optionals){
		DrawPoints(points.ToArray(), optionals);
	}
	/// <summary>
	/// Each point gets a wire sphere of radius 0.1; a null array draws nothing.
	/// </summary>
	public static void DrawPoints(Vector2[] points, params object[] optionals){
		if(points != null){
		foreach(Vector2 p in points){
			Vector3 p_ = Utilities.Vector2ToVector3(p);
			DrawWireSphere(p_, 0.1f, optionals);
		}
		}
	}
	/// <summary>
	/// Connects consecutive points only; with fewer than two points the loop never runs, and the
	/// closing segment is left to DrawPolygon.
	/// </summary>
	public static void DrawPolyline(Vector2[] points, params object[] optionals){
		if(points != null){
		for(int i=0; i < points.Length - 1; i++){
			Vector3 from = Utilities.Vector2ToVector3(points[i]);
			Vector3 to = Utilities.Vector2ToVector3(points[i+1]);
			DrawLine(from, to, optionals);
		}
		}
	}
	public static void DrawPolygon(Polygon polygon, params object[] optionals){
		if (polygon != null)
			DrawPolygon(polygon.ToArray(), optionals);
	}
	public static void DrawPolygon(Vector2[] points, params object[] optionals){
		// draw polyline
		if(points != null && points.Length > 0){
			DrawPolyline(points, optionals);
			// draw line from last to first
			Vector3 from = Utilities.Vector2ToVector3(points[points.Length - 1]);
			Vector3 to = Utilities.Vector2ToVector3(points[0]);
			DrawLine(from, to, optionals);
		}
	}
	
	/**
	 * Setup gizmo - Setup Gizmos matrix and color and store current condition in "original" so later can be restored.
	 */
	private static void SetupGizmo(Vector3 position, params object[] optionals){
		// initial rotation
		Quaternion rotation = Quaternion.identity;
		// standard color
		Color color = Color.white;
		// parameter for setting opacity
		float opacity = -1;
		
		// Optionals are matched by runtime type: a Quaternion sets rotation, a Color sets color, a
		// float sets opacity, and a later value of a type overrides an earlier one. Anything else,
		// including a boxed int such as 1, only logs a warning.
		foreach(object o in optionals){
			// Rotation
			if(o is Quaternion){
				rotation = (Quaternion) o;
			}else
			// Color
			if(o is Color){
				color = (Color) o;
			}else
			// Opacity
			if(o is float){
				opacity = Mathf.Clamp01((float) o);
			}else{
				Debug.LogWarning("GizmoUtilities was called with illigal parameter: " + o.GetType());
			}
		}

		// if opacity was set
		if(opacity != -1){
			// Any float passed is clamped into 0..1, so opacity stays -1 only when no float was
			// given; e.g. Color.red with 0.5f draws red at alpha 0.5.
			color.a = Mathf.Clamp(opacity, 0, 1);
		}
		// store original gizmo color
		original = Gizmos.color;
		// set gizmo color
		Gizmos.color = color;
		// store transformation values
		Matrix4x4 matrix = Matrix4x4.TRS(position, rotation, Vector3.one);
		// store and set gizmo transformation matrix
		originalMatrix = Gizmos.matrix;
		Gizmos.matrix = matrix;
	}
	
	/// <summary>
	/// Hold the state saved by the last SetupGizmo; there is one slot, so each setup must be
	/// followed by RestoreGizmo before the next setup, or the earlier saved state is lost.
	/// </summary>
	private static Color original;
	private static Matrix4x4 originalMatrix;
	
	/**
	 * Restores the gizmo to the original state - re-set back gizmo color and matrix to the original.
	 */
	private static void RestoreGizmo(){
		// restore original color
		Gizmos.color = original;
		// restore transformation matrix
		Gizmos.matrix = originalMatrix;
	}
}
