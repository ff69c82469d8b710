/*
 * Holds a route as the triangle chain that AddNode appends and, after PostProcess, as the world
 * points to walk to. PostProcess draws a straight line from the current point across as many of
 * the path's edge lines as it crosses. Where one is missed, that edge's nearer endpoint becomes a
 * corner, and nearly collinear corners are dropped afterwards. Count, the indexer, enumeration,
 * travel distance and storage use only the processed points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path consisting of pathNodes, created by the NavigationMesh. 
/// </summary>
public partial class NavPath : IEnumerable, IStorable
{
	private List<NavNode> rawPath;
	//Should really be 'postProcessedPath'
	private List<Vector3> processedPath;
	private int currentTarget;
	private Vector3 startPoint;
	private Vector3 endPoint;
	
	public NavPath(Vector3 startPoint, Vector3 endPoint) : this(startPoint, endPoint, false) { }

	public NavPath(Vector3 startPoint, Vector3 endPoint, bool initializeWithStraitPath)
	{
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		rawPath = new List<NavNode>();
		processedPath = new List<Vector3>();
		// With the flag set, the path is already the single point endPoint and usable without
		// nodes or PostProcess.
		if (initializeWithStraitPath) {
			processedPath.Add (endPoint);
			currentTarget = 0;
		}
	}
	/// <summary>
	/// Returns the constructor's endPoint; restoring storageData does not change it.
	/// </summary>
	public Vector3 target
	{
		get
		{
			return endPoint;
		}
	}
	/// <summary>
	/// Points never include startPoint: index 0 is the first corner, or endPoint when there is
	/// none.
	/// </summary>
	public Vector3 this[int index]
	{
		get
		{
			return processedPath[index];
		}
	}
	
	public int Count
	{
		get
		{
			return processedPath.Count;
		}
	}
	
	public NavPath AddNode(NavNode node)
	{
		rawPath.Add(node);
		return this;
	}
	

	/// <summary>
	/// Creates a set of points that represent the NavNodes, using a funnel variation.
	/// </summary>
	public void PostProcess()
	{
		// Rebuilds from scratch, so running it again replaces earlier points.
		processedPath = new List<Vector3>();
		
		if(rawPath.Count > 0)
		{
			if(rawPath.Count == 1)
			{
				processedPath.Add(endPoint);
			}
			else
			{
				Line[] edges = GetEdgesInPath(rawPath);

				Vector3 pathingPoint = startPoint;
				// Edges from start up to end-1 must all be crossed by the line from pathingPoint
				// to the center of edges[end]; end grows while they are.
				int start = 0, end = 1;
				while(end < edges.Length)
				{
					#region Finding faulty index
					int failedEdgeIndex = -1;
					while(end < edges.Length && IntersectsEdges(pathingPoint, edges, start, end, out failedEdgeIndex)) {
						end++;
					}
					#endregion

					#region Creating the new funnel starting point from faulty index

					if (end < edges.Length) {
						Vector3 p;
						// The failed edge's endpoint nearer the next edge's center becomes the
						// corner: for an edge (0,0,0)-(2,0,0) and center (1.5,0,3), squared
						// distances 11.25 and 9.25 pick (2,0,0).
						if ((edges [end].center - edges [failedEdgeIndex].start).sqrMagnitude < (edges [end].center - edges [failedEdgeIndex].end).sqrMagnitude) {
							p = edges [failedEdgeIndex].start;
						} else {
							p = edges [failedEdgeIndex].end;
						}
						processedPath.Add (p);
						// The next window starts just past the failed edge and is measured from
						// the new corner.
						start = failedEdgeIndex + 1;
						end = start + 1;
						pathingPoint = p;
					}

					#endregion
				}
				processedPath.Add(endPoint);

				#region Merging linear line-pieces
				int i = 1; Vector3 previous, current, next; Line projection = new Line(Vector3.zero, Vector3.zero);
				while(i < processedPath.Count - 1) {
					previous = processedPath[i - 1];
					current = processedPath[i];
					next = processedPath[i + 1];
					
					projection.start = previous;
					projection.end = next;
					// A squared distance of 1e-10 means within 1e-5 of the previous-next segment;
					// i stays put after a removal so the new neighbour is tested too.
					if(projection.SqrDistance(current) < 0.0000000001f) {
						processedPath.RemoveAt(i);
					} else {
						++i;
					}
				}
				#endregion
			}
			currentTarget = 0;
		}
		else
		{
			// With no nodes, processedPath stays empty and currentTarget is unchanged.
			Debug.LogError("No nodes in path");
		}
	}

	/// <summary>
	/// Reports the first edge in [first, target) that the line misses; an empty range returns true.
	/// </summary>
	bool IntersectsEdges(Vector3 point, Line[] edges, int firstEdgeIndex, int targetEdgeIndex, out int failedEdgeIndex) {
		failedEdgeIndex = -1;
		Line line = new Line(point, edges[targetEdgeIndex].center);
		for(int i = firstEdgeIndex; i < targetEdgeIndex; i++) {
			if(!Line.LineIntersects(line, edges[i])) {
				failedEdgeIndex = i;
				return false;
			}
		}
		return true;
	}

	#region Debugging
	
	public void Draw()
	{
		Draw(Color.black, true);
	}
	
	public void Draw(Color pathColor)
	{
		Draw(pathColor, true);
	}
	public void Draw(Color pathColor, bool simple)
	{
		if(!simple)
		{
			for(int i = 0; i < rawPath.Count - 1; i++)
			{
				GizmoUtilities.DrawLine(rawPath[i].center, rawPath[i+1].center, Color.gray);
			}
		}
		
		for(int i = 0; i < processedPath.Count - 1; i++)
		{
			if(!simple) {
				GizmoUtilities.DrawSphere(processedPath[i], 0.5f, Color.black, 0.3f);
			}
			GizmoUtilities.DrawLine(processedPath[i], processedPath[i+1], pathColor);
		}
		GizmoUtilities.DrawSphere(processedPath[processedPath.Count - 1], 0.5f, Color.black, 0.3f);
	}



	
	public override string ToString ()
	{
		string s = "Raw path:\n";
		foreach(NavNode node in rawPath)
		{
			s += "\t" + node + "\n";
		}
		
		s += "\nProcessed path:\n";
		foreach(Vector3 point in processedPath)
		{
			s += "\t" + point + "\n";
		}
		
		s += "\nCurrent target:\n";
		if (currentTarget < processedPath.Count)
			s += "\t" + processedPath[currentTarget] + "\n";
		
		return s;
	}
	#endregion
	
	//IStorable interface
	#region IStorable
	public string storageID
	{
		get
		{
			return GetType().ToString();
		}
	}
	
	public Hashtable storageData
	{
		get
		{
			Hashtable retVal = new Hashtable();

			// Stored as Count plus keys "0" to Count-1, each holding a Vector3.
			retVal["Count"] = processedPath.Count;
			for(int i = 0; i < processedPath.Count; ++i){
				retVal[""+i] = processedPath[i];
			}

			return retVal;
		}
		set
		{
			processedPath = new List<Vector3>();
			// Count must be a boxed int; only the points are replaced, not rawPath or the
			// endpoints.
			int count = (int)value["Count"];
			for(int i = 0; i < count; ++i) {
				processedPath.Add((Vector3)value[""+i]);
			}
		}
	}
	
	public Hashtable storageDataDefaults
	{
		get
		{
			Hashtable retVal = new Hashtable();
			
			retVal["Count"] = 0;

			return retVal;
		}
	}

	/// <summary>
	/// Returns the distance to travel following the path. Initial position is at position matched to the path at index 0
	/// </summary>
	/// <returns>The travel distance.</returns>
	/// <param name="startPosition">Start position.</param>
	public float GetTravelDistance(Vector3 startPosition)
	{
		// Sums the gap from startPosition to the first point and each segment: (0,0,0) to (3,0,4)
		// then (3,0,10) gives 5 + 6 = 11.
		float retVal = 0.0f;

		if((processedPath != null) && (processedPath.Count > 0)){
			Vector3 pathStart = processedPath[0];

			Vector3 fromPoint = pathStart - startPosition;
			retVal = fromPoint.magnitude;

			for(int i = 1; i < processedPath.Count; ++i){
				Vector3 fromLast = processedPath[i] - processedPath[i-1];
				retVal += fromLast.magnitude;
			}
		} else {
			Debug.Log(string.Format("No processed path found"));
		}

		return retVal;
	}

	public IEnumerator GetEnumerator() {
		return processedPath.GetEnumerator();
	}
	#endregion
}
