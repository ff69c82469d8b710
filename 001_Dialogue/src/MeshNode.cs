/*
 * Models one mesh triangle from its first three vertices. Assigning vertices recomputes the
 * centroid. From the triangle the code derives edge lines and gathers neighbours sharing one or
 * two corners by walking through edge neighbours. It also converts points to and from barycentric
 * weights on the XZ plane, samples random interior points and draws gizmo outlines.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The smallest building block of the MeshGraph. Can keep track of parent nodes, g,h,f and so on.
/// </summary>
public class MeshNode
{
    protected Vector3[] _vertices;

	public virtual Vector3[] vertices {
		set {
			// Only assigning a whole array refreshes center; changing an element in place leaves
			// center stale.
			_vertices = value; 
			CalcCenter (); }
		get { return _vertices; }
	}
	
	/// <summary>
	/// Reads only the first three vertices, so the array needs at least three.
	/// </summary>
	protected void CalcCenter() {
		center = (vertices[0] + vertices[1] + vertices[2]) / 3f;
	}

	public Line[] GetLines() {
		Line[] lines = new Line[3];
		lines[0] = new Line(vertices[0], vertices[1]);
		lines[1] = new Line(vertices[1], vertices[2]);
		lines[2] = new Line(vertices[2], vertices[0]);
		
		return lines;
	}
	
	public Vector3 center;
	
	public MeshNode[] edgeNeighbors;
	public MeshNode[] vertexNeighbors;
	public Vector4 materialVector;

	/// <summary>
	/// Needs edgeNeighbors set first. The search grows only through nodes that pass
	/// IsVertexNeighbor, so it follows triangles fanned around this one's corners and stops beyond
	/// them; the result replaces vertexNeighbors.
	/// </summary>
	public void FindVertexNeigbors(MeshNode[] nodes) {
		List<MeshNode> vertexNeighbors = new List<MeshNode>();

		List<MeshNode> openList = new List<MeshNode>();
		List<MeshNode> closedList = new List<MeshNode>();
		closedList.Add(this);
		foreach(MeshNode n in edgeNeighbors) {
			if(n == null)
				continue;
			openList.Add(n);
		}

		while(openList.Count > 0) {
			if(openList[0].IsVertexNeighbor(this)) {
				vertexNeighbors.Add(openList[0]);
				foreach(MeshNode n in openList[0].edgeNeighbors) {
					if(n == null)
						continue;

					// Skipping queued and visited nodes keeps each node in the result at most
					// once.
					if(!openList.Contains(n) && !closedList.Contains(n)) {
						openList.Add(n);
					}
				}
			}
			closedList.Add(openList[0]);
			openList.RemoveAt(0);
		}

		this.vertexNeighbors = new MeshNode[vertexNeighbors.Count];
		vertexNeighbors.CopyTo(this.vertexNeighbors);
	}

	public bool IsVertexNeighbor(MeshNode other) {
		int matchingCount = 0;
		foreach(Vector3 v1 in vertices) {
			foreach(Vector3 v2 in other.vertices) {
				if(v1.x == v2.x && v1.y == v2.y && v1.z == v2.z)
					matchingCount++;
			}
		}

		// Counts exact coordinate matches; three means an identical triangle, such as this one,
		// and is excluded, as is zero.
		if(matchingCount == 1 || matchingCount == 2)
			return true;
		else
			return false;
	}

	#region BarCentric
	public Vector3 PointToBaryCentric(Vector3 point)
	{
		float t1 = vertices[0].x - vertices[2].x;
		float t2 = vertices[1].x - vertices[2].x;
		float t3 = vertices[2].x - point.x;
		float t4 = vertices[0].z - vertices[2].z;
		float t5 = vertices[1].z - vertices[2].z;
		float t6 = vertices[2].z - point.z;

		// Solves on x and z only; for v0 (0,0,0), v1 (1,0,0), v2 (0,0,1) and point (0.25,0,0.25)
		// this gives w1 0.5, w2 0.25, w3 0.25.
		float w1 = (t2 * t6 - t3 * t5) / (t1 * t5 - t2 * t4);
		float w2 = (t1 * t6 - t3 * t4) / (t2 * t4 - t1 * t5);
		float w3 = 1 - w1 - w2;

		return new Vector3(w1, w2, w3);
	}
	
	public Vector3 BaryCentricToPoint(Vector3 weights)
	{
		return BaryCentricToPoint(weights.x, weights.y, weights.z);
	}
	
	public Vector3 BaryCentricToPoint(float w1, float w2, float w3)
	{
		return w1 * vertices[0] + w2 * vertices[1] + w3 * vertices[2];
	}
	
	/// <summary>
	/// Determines if the point provided lies inside of this triangle
	/// </summary>
	/// <param name="point"></param>
	/// <returns></returns>
	public bool IsPointInside(Vector3 point)
	{
		Vector3 weights = PointToBaryCentric(point);
		// A point on an edge has a zero weight and counts as inside.
		return weights.x >= 0 && weights.y >= 0 && weights.z >= 0;
	}

	/// <summary>
	/// Get a random point inside the triangle
	/// </summary>
	/// <returns></returns>
	public Vector3 RandomPoint()
	{
		float w1 = Random.value;
		float w2 = Random.value;
		// Check if the point should be mirrored back into the triangle
		if(w1 + w2 > 1f)
		{
			// Reflecting folds the half of the unit square past the diagonal back into the
			// triangle, keeping the spread uniform; 0.8 and 0.6 become 0.2 and 0.4, leaving w3
			// 0.4.
			w1 = 1f - w1;
			w2 = 1f - w2;
		}
		float w3 = 1 - w1 - w2;

		return vertices[0] * w1 + vertices[1] * w2 + vertices[2] * w3;
	}

	public override string ToString ()
	{
		return string.Format("Vertices: {0}, {1}, {2}", vertices[0], vertices[1], vertices[2]);
	}
	#endregion

	public virtual void Draw(Color c)
	{
		Draw(c, 1);
	}
	public virtual void Draw(Color c, float scale) {
		// scale pulls each corner toward center; 1 draws the true outline, 0.5 a half-size copy.
		Vector3 t1 = Vector3.Lerp(center, vertices[0], scale), t2 = Vector3.Lerp(center, vertices[1], scale), t3 = Vector3.Lerp(center, vertices[2], scale);
		Color prev = Gizmos.color;

		Gizmos.color = c;
		Gizmos.DrawLine(t1, t2);
		Gizmos.DrawLine(t2, t3);
		Gizmos.DrawLine(t3, t1);
		
		Gizmos.color = prev;
	}
}
