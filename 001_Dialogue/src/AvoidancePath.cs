/*
 * Stores a polyline of 2D waypoints and keeps the total length and each node's distance from the
 * previous node up to date as nodes are added. Obstacle compares its two candidate detours by this
 * cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvoidancePath : List<Vector2> {
  public AvoidancePath() : base() {

  }

  public AvoidancePath(int capacity) : base(capacity) {
    distanceToNode = new List<float>(capacity);
  }

  /// <summary>
  /// This hides List.Add rather than overriding it. Nodes added through a List&lt;Vector2&gt;
  /// reference, Insert or AddRange leave length and distanceToNode unchanged. The first node always
  /// gets distance 0.
  /// </summary>
  new public void Add(Vector2 node) {
    float distance = 0;
    if (Count > 0) {
      distance = (node - this[Count-1]).magnitude;
    }
    if (distanceToNode == null) {
      distanceToNode = new List<float>();
    }
    length += distance;
    distanceToNode.Add(distance);
    base.Add(node);
  }

  List<float> distanceToNode;
  float length;

  public float GetLength(Collider collider, Agent agent, ref NavNode navNode) {
    if (agent == null) {
      return length;
    }
    return GetLength(Utilities.Vector3ToVector2(collider.transform.position), Utilities.Vector3ToVector2(agent.moveVector), ref navNode);
  }

  /// <summary>
  /// The side test uses a line through center perpendicular to moveVector: for moveVector (1,0),
  /// lineEnd is center + (0,1). Nodes reported Right of that line cost ten times their segment
  /// length. A node outside the level's nav mesh ends the sum with a fixed constant.
  /// </summary>
  public float GetLength(Vector2 center, Vector2 moveVector, ref NavNode navNode) {
    if (moveVector == Vector2.zero) {
      return length;
    }

    float l = 0;

    Vector2 lineEnd = moveVector;
    lineEnd = center + new Vector2(-lineEnd.y, lineEnd.x);

    // The loop starts at 1 because node 0 is the start, with distance 0, so it is never checked
    // against the mesh.
    for (int i=1; i < Count; ++i) {
      float pointPenalty = 1;

      if (Line.GetPointLocation(this[i], center, lineEnd) == PointLocation.Right) {
        pointPenalty *= 10.0f;
      }

      if (PathFinder.get.GetMesh(Application.loadedLevelName).IsPointOutside(Utilities.Vector2ToVector3(this[i]), ref navNode)) {
        return 19841984f;
      }

      l += distanceToNode[i] * pointPenalty;
    }

    return l;
  }

  public Vector2[] GetPoints() {
    Vector2[] points = new Vector2[Count];
    for (int i=0; i<Count; i++) {
      points[i] = this[i];
    }
    return points;
  }

  public override string ToString() {
    string str = "";
    foreach (Vector2 point in this) {
      str += "("+point.x+", "+point.y+") ";
    }
    return str;
  }
};
