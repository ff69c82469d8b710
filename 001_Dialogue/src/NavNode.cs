using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node that keeps track of a MeshNodes position in an A-star algorithm
/// </summary>
public class NavNode : MeshNode
{
	/// <summary>
	/// The node which led to this node during the A-star search. May be NULL.
	/// </summary>
	public NavNode parent;
	public float g;
	public float h;

	override public Vector3[] vertices {
		set {
			_vertices = value;
			// If we have a navnode, we want to be sure that it doesn't try to move away from the surface,
			// since that might cause it to no longer fit the surface, intersect it or something else.
			for(int i = 0; i < _vertices.Length; ++i) {
				_vertices[i].y = 0;
			}
			CalcCenter ();
		}
	}

	//## A* Helper functions
	#region AStarUtilities
	public static List<NavNode> open;
	private uint m_InOpen, m_InClosed;
	private static uint m_Round = 1;
	private static int maxCount = 0;
	
	public NavNode() : base()
	{
		g = 0;
		h = System.Single.MaxValue;
		parent = null;
	}
	/// <summary>
	/// Converts the material vector to a cost value with the AStar info vector. 
	/// 
	/// </summary>
	/// <param name="factor">Cost factor to multiply each material with, cannot project a 3D vector onto a 2D or smaller. Use 4 channel vectors for this.</param>
	/// <returns>Cost function = 1 + material . costFactor.</returns>
	public float GetCostValue(Vector4 factor) {
		return 1f + Vector4.Dot(materialVector, factor);
	}
	
	/// <summary>
	/// Fully pathed score
	/// </summary>
	public float f
	{
		get
		{
			return g + h;
		}
	}

	public bool isInOpenList
	{
		get
		{
			return m_InOpen == m_Round;
		}
	}
	
	public bool isInClosedList
	{
		get
		{
			return m_InClosed == m_Round;
		}
	}
	
	/// <summary>
	/// Clear the open and closed list, also initialize it if it hasn't been initialized.
	/// </summary>
	public static void ClearLists()
	{
		m_Round++;
		open = new List<NavNode>();
	}
	
	/// <summary>
	/// Remember to first clear the open and closed lists before using it for the first time.
	/// </summary>
	/// <returns>The node with the smallest f value (fully pathed value), the smaller the better (however, it is not garantueed to be the BEST path).</returns>
	public static NavNode GetSmallestOpen()
	{
		if(open.Count > maxCount) {
			maxCount = open.Count;
		}
		NavNode closest = open[0];
		foreach(NavNode n in open)
		{
			if(closest.f > n.f)
				closest = n;
		}
		
		open.Remove(closest);
		closest.m_InOpen = 0;
		return closest;
	}
	
	/// <summary>
	/// Adds the node to the open list, this is the candidates for the next next node to select
	/// </summary>
	public void AddToOpenList()
	{
		m_InOpen = m_Round;
		open.Add(this);
	}
	
	public void AddToClosedList()
	{
		m_InClosed = m_Round;
	}
	
	/// <summary>
	/// Given the supplied node p 
	/// it will set g and parent according to g = parents.g + distance * costFactor
	/// </summary>
	/// <param name="p"></param>
	public void SetParent(NavNode p, Vector4 costFactor)
	{
		parent = p;
		g = CalculateG(this, p, costFactor);
	}
	
	/// <summary>
	/// Only set the parent if g = parents.g + distance * costfactor, will result in a lower g value than what there is now. 
	/// </summary>
	/// <param name="p">Parent to compare g-values with.</param>
	public void SetParentIfBetter(NavNode p, Vector4 costFactor)
	{
		float tempG = CalculateG(this, p, costFactor);
			
		if(tempG < g)
		{
			g = tempG;
			parent = p;
		}
	}
	
	public static float CalculateG(NavNode node, NavNode parent, Vector4 costFactor)
	{
		return parent.g + Vector3.Distance(parent.center, node.center) * node.GetCostValue(costFactor);
	}
	
	public static float CalculateH(NavNode node, NavNode target, Vector4 costFactor)
	{
		//We use the centroid of the target to make the path less jittery.
		//It can also be done to the closest point of the target, but this causes path states to be updated every frame,
		//which has a performance hit. Webplayer performance? :P
		Vector3 targetPoint = target.center;

		//We add the projected width to the near side of the node we are checking. 
		float projectedWidth = Math.Min(Math.Min(Vector3.Distance(targetPoint, node.vertices[0]), Vector3.Distance(targetPoint, node.vertices[1])), Vector3.Distance(targetPoint, node.vertices[2]));

		float cost = node.GetCostValue(costFactor);

		return projectedWidth * cost;
	}
	#endregion

	/// <summary>
	/// Creates a complete path from 
	/// </summary>
	/// <returns>The path.</returns>
	public NavPath ExtractPath(Vector3 startPoint, Vector3 endPoint)
	{
		NavPath path;
		if(parent == null)
			path = new NavPath(startPoint, endPoint);
		else
			path = parent.ExtractPath(startPoint, endPoint);
		
		path.AddNode(this);
		return path;
	}

	public bool IsPointInsideNeighbor(Vector3 point, ref NavNode node) {
		foreach(NavNode nav in vertexNeighbors) {
			if(nav.IsPointInside(point)) {
				node = nav;
				return true;
			}
		}

		return false;
	}
}
