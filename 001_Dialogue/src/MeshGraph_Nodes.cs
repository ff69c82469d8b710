using System.Collections.Generic;
using UnityEngine;

public partial class MeshGraph<Node>
{
	/// <summary>
	/// Builds the graph from the mesh of the collider: one node for each triangle (in world space), with the material value
	/// of its submesh taken from materialOrder, then links each node to the nodes it shares an edge or a vertex with
	/// and gathers all the edges.
	/// </summary>
	public void Init()
	{
		Mesh mesh = collider.sharedMesh;
		Vector3[] vertices = MultiTransform(mesh.vertices);

		List<Node> nodeList = new List<Node>();
		for(int subMesh = 0; subMesh < mesh.subMeshCount; ++subMesh)
		{
			int[] triangles = mesh.GetTriangles(subMesh);
			for(int i = 0; i < triangles.Length; i += 3)
			{
				Node node = new Node();
				node.vertices = GetFace(triangles, vertices, i);
				node.materialVector = materialOrder[subMesh];
				nodeList.Add(node);
			}
		}
		nodes = nodeList.ToArray();

		FindEdgeNeighbors();

		List<MeshEdge> edgeList = new List<MeshEdge>();
		foreach(Node node in nodes)
		{
			node.FindVertexNeigbors(nodes);
			foreach(Line line in node.GetLines())
			{
				edgeList.Add(new MeshEdge(line, node));
			}
		}
		edges = edgeList.ToArray();
	}

	/// <summary>
	/// edgeNeighbors[i] of a node is the node on the other side of its edge i (the line from vertex i to the next one, as in GetLines),
	/// or null if no other node has that edge.
	/// </summary>
	void FindEdgeNeighbors()
	{
		Dictionary<string, MeshNodeIndexPair> unmatchedEdges = new Dictionary<string, MeshNodeIndexPair>();

		foreach(Node node in nodes)
		{
			node.edgeNeighbors = new MeshNode[3];
			for(int i = 0; i < 3; ++i)
			{
				string key = EdgeKey(node.vertices[i], node.vertices[(i + 1) % 3]);
				MeshNodeIndexPair other;
				if(unmatchedEdges.TryGetValue(key, out other))
				{
					node.edgeNeighbors[i] = other.node;
					other.node.edgeNeighbors[other.index] = node;
					unmatchedEdges.Remove(key);
				}
				else
				{
					unmatchedEdges.Add(key, new MeshNodeIndexPair(node, i));
				}
			}
		}
	}

	/// <summary>
	/// The same key for an edge whichever way round its vertices are given
	/// </summary>
	static string EdgeKey(Vector3 a, Vector3 b)
	{
		if(a.x > b.x || (a.x == b.x && (a.y > b.y || (a.y == b.y && a.z > b.z))))
		{
			Vector3 t = a;
			a = b;
			b = t;
		}
		return a.x + " " + a.y + " " + a.z + " " + b.x + " " + b.y + " " + b.z;
	}

	/// <summary>
	/// The node the position lies on (seen from above). If there is none, it is null when onlyInside is set,
	/// else the node with the edge closest to the position.
	/// </summary>
	public Node GetNodeFromPosition(Vector3 position, bool onlyInside)
	{
		foreach(Node node in nodes)
		{
			if(node.IsPointInside(position))
			{
				return node;
			}
		}

		if(onlyInside)
		{
			return null;
		}
		return FindClosestEdge(position);
	}

	/// <summary>
	/// Draws every node in the colour of its material value, scaled around its center.
	/// </summary>
	public void Draw(float scale)
	{
		foreach(Node node in nodes)
		{
			Color c = node.materialVector;
			c.a = 1f;
			node.Draw(c, scale);
		}
	}
}
