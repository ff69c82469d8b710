using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public partial class MeshGraph<Node> : MonoBehaviour where Node : MeshNode, new()
{
	/// <summary>
	/// Nodes within the graph
	/// </summary>
	protected Node[] nodes;
	/// <summary>
	/// Maps each material to a certain channel, such that R counts as the factor on instance 0 of the material value, G as instance 1 and so on.
	/// In theory, materials can whatever they want. In practice, only colors have been used. This lets us use a vector2, 3 or 4 as our material value.
	/// This way, the cost value function can work uniformly on any number of materials of however many instances.
	/// </summary>
	public Color[] materialOrder;
	
	/// <summary>
	/// An edge paired with a node, since an edge can occur in up to two nodes.  
	/// </summary>
	protected struct MeshEdge
	{
		public Line edge;
		public Node node;

		public MeshEdge(Line e, Node n)
		{
			edge = e;
			node = n;
		}
	}
	/// <summary>
	/// Contains all the edges in the MeshGraph. 
	/// </summary>
	protected MeshEdge[] edges;
	
	
	private MeshCollider cachedCollider = null;
	
	public MeshGraph()
	{
		nodes = new Node[0];
		materialOrder = new Color[5]{new Color(1f, 0f, 0f, 0f), new Color(0f, 1f, 0f, 0f), new Color(0f, 0f, 1f, 0f), new Color(0f, 0f, 0f, 1f), new Color(1f, 1f, 1f, 1f)};
		
		edges = new MeshEdge[0];
	}
	
	public Node[] allNodes
	{
		get
		{
			return nodes;
		}
	}
	
	protected MeshCollider collider
	{
		get
		{
			if(cachedCollider == null)
			{
				cachedCollider = GetComponent(typeof(MeshCollider)) as MeshCollider;
			}
			return cachedCollider;
		}
	}
    
	#region Utilities
	protected Vector3[] MultiTransform(Vector3[] vectors)
	{
		Vector3[] r = new Vector3[vectors.Length];
		
		for(int i = 0; i < vectors.Length; ++i)
		{
			r[i] = transform.TransformPoint(vectors[i]);
		}
		
		return r;
	}

	Node FindClosestEdge(Vector3 point)
	{
		float closestSqrDistance = float.MaxValue;
		Node closestNode = null;

		foreach(MeshEdge meshEdge in edges)
		{
			float d = meshEdge.edge.SqrDistance(point);
			if(d < closestSqrDistance)
			{
				closestSqrDistance = d;
				closestNode = meshEdge.node;
			}
		}
		
		return closestNode;
	}
	#endregion
	#region Path finding
	public Node GetRandomNode()
	{
		return nodes[(int)Mathf.Round(Random.Range(0, nodes.Length))];
	}

	public Vector3 GetRandomPoint()
	{
		Node node = GetRandomNode();
		return node.RandomPoint();
	}
	
	public Node GetNodeFromPosition(Vector3 position) {
		return GetNodeFromPosition(position, false);
	}
	#endregion

	public bool GetPointFromRay(Ray ray) {
		Vector3 point;
		return GetPointFromRay(ray, true, out point);
	}

	public bool GetPointFromRay(Ray ray, out Vector3 point) {
		return GetPointFromRay(ray, true, out point);
	}

	public bool GetPointFromRay(Ray ray, bool canReturnZero, out Vector3 point) {
		point = Vector3.zero;
		RaycastHit hit;
		if(collider.Raycast(ray, out hit, Mathf.Infinity)) {
			point = hit.point;
			return true;
		}

		if(!canReturnZero)
			Debug.LogWarning("This code path hasn't been implemented");
		return false;
	}

	protected Vector3[] GetFace(int[] triangles, Vector3[] vertices, int index) {
		Vector3[] tri = new Vector3[3];
		tri[0] = vertices[triangles[index]];
		tri[1] = vertices[triangles[index + 1]];
		tri[2] = vertices[triangles[index + 2]];

		return tri;
	}

	protected class MeshNodeIndexPair {
		public Node node;
		public int index;

		public MeshNodeIndexPair(Node node, int index) {
			this.node = node;
			this.index = index;
		}
	}
}
public class MeshGraph {
	public MeshGraph() { }
}
