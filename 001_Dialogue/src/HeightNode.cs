using UnityEngine;

/// <summary>
/// A triangle of the HeightMesh. Unlike a NavNode it keeps the heights of its corners, so it can tell the height of the ground at any point above it.
/// </summary>
public class HeightNode : MeshNode
{
	/// <summary>
	/// The height of the triangle at the point (seen from above)
	/// </summary>
	public float GetHeight(Vector3 point) {
		return BaryCentricToPoint(PointToBaryCentric(point)).y;
	}

	public bool IsPointInsideNeighbor(Vector3 point, ref HeightNode node) {
		foreach(HeightNode neighbor in vertexNeighbors) {
			if(neighbor.IsPointInside(point)) {
				node = neighbor;
				return true;
			}
		}

		return false;
	}
}
