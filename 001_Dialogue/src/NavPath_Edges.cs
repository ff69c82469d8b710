using System.Collections.Generic;
using UnityEngine;

public partial class NavPath
{
	/// <summary>
	/// The edges the path passes through: for each node the edge it shares with the next node in the path,
	/// and last the end point as an edge of no length, so that the funnel in PostProcess also checks the way to the target.
	/// </summary>
	Line[] GetEdgesInPath(List<NavNode> path)
	{
		Line[] edges = new Line[path.Count];

		for(int i = 0; i < path.Count - 1; ++i)
		{
			Line[] lines = path[i].GetLines();
			for(int j = 0; j < lines.Length; ++j)
			{
				if(path[i].edgeNeighbors[j] == path[i + 1])
				{
					edges[i] = lines[j];
					break;
				}
			}
		}
		edges[path.Count - 1] = new Line(endPoint, endPoint);

		return edges;
	}
}
