using UnityEngine;

/// <summary>
/// A line segment from start to end. The static helpers work on segments in the ground plane (Vector2, x and z of the world).
/// </summary>
public class Line
{
	public Vector3 start;
	public Vector3 end;

	public Line(Vector3 start, Vector3 end) {
		this.start = start;
		this.end = end;
	}

	/// <summary>
	/// The middle of the segment
	/// </summary>
	public Vector3 center {
		get {
			return (start + end) * 0.5f;
		}
	}

	/// <summary>
	/// Squared distance from the point to the closest point on the segment
	/// </summary>
	public float SqrDistance(Vector3 point) {
		Vector3 direction = end - start;
		float sqrLength = direction.sqrMagnitude;
		float t = sqrLength > 0 ? Mathf.Clamp01(Vector3.Dot(point - start, direction) / sqrLength) : 0;

		return (start + direction * t - point).sqrMagnitude;
	}

	/// <summary>
	/// Squared distance from the point to the closest point on the segment from lineStart to lineEnd
	/// </summary>
	public static float SqrDistance(Vector2 lineStart, Vector2 lineEnd, Vector2 point) {
		Vector2 direction = lineEnd - lineStart;
		float sqrLength = direction.sqrMagnitude;
		float t = sqrLength > 0 ? Mathf.Clamp01(Vector2.Dot(point - lineStart, direction) / sqrLength) : 0;

		return (lineStart + direction * t - point).sqrMagnitude;
	}

	/// <summary>
	/// Determines if the two segments meet when seen from above (x and z), touching included
	/// </summary>
	public static bool LineIntersects(Line a, Line b) {
		return LineIntersection(Utilities.Vector3ToVector2(a.start), Utilities.Vector3ToVector2(a.end), Utilities.Vector3ToVector2(b.start), Utilities.Vector3ToVector2(b.end));
	}

	public static bool LineIntersection(Vector2 aStart, Vector2 aEnd, Vector2 bStart, Vector2 bEnd) {
		Vector2 intersection;
		return LineIntersection(aStart, aEnd, bStart, bEnd, out intersection);
	}

	/// <summary>
	/// Determines if the segments meet, touching at an end point included, and where.
	/// Parallel segments don't meet in a single point and count as not intersecting.
	/// </summary>
	public static bool LineIntersection(Vector2 aStart, Vector2 aEnd, Vector2 bStart, Vector2 bEnd, out Vector2 intersection) {
		float t, u;
		intersection = Vector2.zero;

		if(!GetIntersectionFactors(aStart, aEnd, bStart, bEnd, out t, out u)) {
			return false;
		}
		if(t < 0 || t > 1 || u < 0 || u > 1) {
			return false;
		}

		intersection = aStart + (aEnd - aStart) * t;
		return true;
	}

	/// <summary>
	/// Determines if the segments cross each other: they meet at a point inside both, only touching does not count.
	/// </summary>
	public static bool LinesCross(Vector2 aStart, Vector2 aEnd, Vector2 bStart, Vector2 bEnd) {
		float t, u;

		if(!GetIntersectionFactors(aStart, aEnd, bStart, bEnd, out t, out u)) {
			return false;
		}

		return t > 0 && t < 1 && u > 0 && u < 1;
	}

	/// <summary>
	/// Which side of the line from lineStart through lineEnd the point lies on, looking from lineStart towards lineEnd.
	/// </summary>
	public static PointLocation GetPointLocation(Vector2 point, Vector2 lineStart, Vector2 lineEnd) {
		float cross = Cross(lineEnd - lineStart, point - lineStart);

		if(cross > 0) {
			return PointLocation.Left;
		} else if(cross < 0) {
			return PointLocation.Right;
		} else {
			return PointLocation.On;
		}
	}

	/// <summary>
	/// The intersection of the two (endless) lines lies at aStart + t * (aEnd - aStart) = bStart + u * (bEnd - bStart).
	/// Returns false if the lines are parallel.
	/// </summary>
	static bool GetIntersectionFactors(Vector2 aStart, Vector2 aEnd, Vector2 bStart, Vector2 bEnd, out float t, out float u) {
		Vector2 r = aEnd - aStart;
		Vector2 s = bEnd - bStart;
		float denominator = Cross(r, s);

		if(denominator == 0) {
			t = 0;
			u = 0;
			return false;
		}

		Vector2 fromAToB = bStart - aStart;
		t = Cross(fromAToB, s) / denominator;
		u = Cross(fromAToB, r) / denominator;
		return true;
	}

	static float Cross(Vector2 a, Vector2 b) {
		return a.x * b.y - a.y * b.x;
	}
}
