using UnityEngine;

public class NavMesh : MeshGraph<NavNode>
{
	public Scene scene;

	Vector4 defaultCostFactor;
	
	void Awake()
	{
		collider.isTrigger = true;
	}
	

	public NavPath FindPath(Vector3 startPoint, Vector3 endPoint) {
		return FindPath (startPoint, endPoint, defaultCostFactor);
	}

	/// <summary>
	/// Finds the path from point to the next, using the A* algorithm.
	/// </summary>
	/// <param name="startPoint">The starting point</param>
	/// <param name="endPoint">The target to path to</param>
	/// <param name="costFactor">Weigth of how expensive it is to walk on special parts of the mesh. These mesh parts have a material associated with them that corresponds to one of the 4 channels here.</param>
	/// <returns>A sequential list of the points you need to walk to in order to reach the target.
	/// If no path could be found, it returns null.</returns>
	public NavPath FindPath(Vector3 startPoint, Vector3 endPoint, Vector4 costFactor)
	{
		startPoint.y = 0;
		endPoint.y = 0;
		NavNode startNode = GetNodeFromPosition(startPoint), endNode = GetNodeFromPosition(endPoint);
		if(startNode == null || endNode == null) {
			return null;
		}
		
		NavNode.ClearLists();
		startNode.parent = null;
		startNode.g = 0;
		startNode.h = 0;
		startNode.AddToOpenList();

		bool found = false;
		while(NavNode.open.Count > 0 && !found)
		{
			NavNode n = NavNode.GetSmallestOpen();
			foreach(NavNode m in n.edgeNeighbors)
			{
				if(m == null) {
					continue;
				}
				
				m.h = NavNode.CalculateH(m, endNode, costFactor);
				if(m.isInOpenList)
				{
					m.SetParentIfBetter(n, costFactor);
				}
				else if(!m.isInClosedList)
				{

					m.SetParent(n, costFactor);
					m.AddToOpenList();
				}
			}
			
			n.AddToClosedList();
			
			//Simple success criteria
			if(n == endNode)
				found = true;
		}
		
		if(found)
		{
			NavPath path = endNode.ExtractPath(startPoint, endPoint);
			path.PostProcess();
			return path;
		}
		else
		{
			//Failure
			return null;
		}
	}

	public bool IsPointOutside(Vector3 point) {
		NavNode navNode = null;
		return IsPointOutside(point, ref navNode);
	}

	public bool IsPointOutside(Vector3 point, ref NavNode navNode) {
		if(navNode == null || (!navNode.IsPointInside(point) && !navNode.IsPointInsideNeighbor(point, ref navNode)))
			navNode = GetNodeFromPosition(point, true);
		return navNode == null;
	}
}
