/*
 * Models a box-shaped obstacle on the ground plane for avoidance and pushing. Update projects the
 * BoxCollider's eight corners to 2D and takes their convex hull as the silhouette. It enlarges
 * that by the agent radius into safeZone, and on later frames only shifts and rotates both
 * polygons by the change since its last run. safeZone backs the inside, distance and crossing
 * queries, the escape points, and the two detours built by GetAvoidancePaths and chosen by
 * GetAvoidancePath. PushObstacle lets an agent obstacle shove lower-ranked ones sideways while
 * keeping them on the nav mesh.
 */
using UnityEngine;

public class Obstacle {
  [System.Serializable]
  public class Properties {
    public bool pushable;
    public bool pushing;
    public PushRank pushRank;
    public bool blocking;
    public bool moving;

    public Properties(bool pushable, bool pushing, PushRank pushRank, bool blocking, bool moving) {
      this.pushable = pushable;
      this.pushing = pushing;
      this.pushRank = pushRank;
      this.blocking = blocking;
      this.moving = moving;
    }

    public override string ToString() {
      // The placeholders are indexed out of argument order so that pushRank prints second.
      return string.Format("pushable:{0} pushing:{1} pushRank:{4} blocking:{2} moving:{3}",pushable, pushing, blocking, moving, pushRank);
    }
  }

  public enum PushRank : int {
    LOW,
    MEDIUM,
    HIGH
  }
  public enum Shape : int {
    NONE,
    CIRCLE,
    BOX
  }

  /// <summary>
  /// Both constructors overwrite these defaults except pushRank, which stays HIGH unless the agent
  /// is a Player.
  /// </summary>
  public Obstacle.Properties properties = new Obstacle.Properties(true, false, PushRank.HIGH, true, false);

  Vector3[] boundsPoints;
  Vector2[] groundPoints;
  Polygon silhouette;

  Polygon safeZone;
  AvoidancePath shortestPath;
  AvoidancePath[] paths;

  Vector2 originalPosition = Vector2.zero;
  /// <summary>
  /// This is passed by ref into nav-mesh queries, which may update it. PushObstacle also passes the
  /// pushed obstacle's copy.
  /// </summary>
  NavNode lastNavNode;

  Agent agent;

  public BoxCollider collider;
  Transform colliderTransform;

  int lastFrame = -1;

  public Obstacle(Agent agent, Collider collider) {
    if (IsBoxCollider(collider)) {
      this.agent = agent;
      this.collider = collider as BoxCollider;
      colliderTransform = collider.transform;

      // Player agents get MEDIUM, so under PushObstacle's rank rule the other agent obstacles,
      // which keep HIGH, can push the player but not the reverse.
      if (agent is Player) {
        properties.pushRank = PushRank.MEDIUM;
      }
      properties.pushable = true;
      properties.pushing = false;
      properties.blocking = true;
      properties.moving = false;
      // Builds the polygons now, so safeZone exists once construction ends.
      Update();
    }
  }

  public Obstacle(Collider collider) {
    if (IsBoxCollider(collider)) {
      this.agent = null;
      this.collider = collider as BoxCollider;
      colliderTransform = collider.transform;

      // These obstacles are not pushable, so PushObstacle moves pushed points out of them with
      // GetEscapePoint.
      properties.pushable = false;
      properties.pushing = false;
      properties.blocking = true;
      properties.moving = false;
      Update();
    }
  }

  public Vector2 position {
    get {
      if (collider != null) {
        return Utilities.Vector3ToVector2(colliderTransform.position);
      } else {
        return Vector2.zero;
      }
    }
    set {
      // Moves by the difference from the current position: an agent through its agent, anything
      // else through the collider transform. The polygons follow only on the next Update.
      Vector3 translate = Utilities.Vector2ToVector3(value - this.position);
      if (agent != null) {
        agent.position += translate;
      } else {
        colliderTransform.position += translate;
      }
    }
  }

  public GameObject debugGameObject {
    get {
      if (agent != null) {
        return agent.gameObject;
      } else {
        return collider.gameObject;
      }
    }
  }

  public int id {
    get {
      return collider.GetInstanceID();
    }
  }

  private NavMesh _navMesh;
  NavMesh navMesh {
    get {
      // Refetched when missing or when the agent's scene differs. Obstacles without an agent use
      // the loaded level's name. The value stays null when PathFinder has no mesh for that scene.
      if (_navMesh == null || (agent != null && _navMesh.scene != agent.scene)) {
        string scene = agent != null ? agent.scene.ToString() : Application.loadedLevelName;
        if (PathFinder.get.HasMesh(scene)) {
          _navMesh = PathFinder.get.GetMesh(scene);
        } else {
          _navMesh = null;
        }
      }
      return _navMesh;
    }
  }

  bool IsBoxCollider(Collider collider) {
    bool isBoxCollider = collider is BoxCollider;

    if (!isBoxCollider) {
      Debug.LogError("Only BoxCollider is supported at this time", collider.transform);
    }

    return isBoxCollider;
  }

  public void PushObstacle(Vector2 myTargetPosition, Obstacle obstacle, float distance, Obstacle[] obstacles) {
    if (myTargetPosition == this.position) {
      return;
    }
    if (agent == null) {
      Debug.LogError("You probably only want agent obstacles to push other obstacles. Please check that you do not have buggy code somewhere");
      return;
    }

    
    // Rank decides who pushes. On equal rank the higher collider instance id pushes, so of two
    // equal obstacles only one can push the other.
    if (this.properties.pushRank > obstacle.properties.pushRank ||
      (this.properties.pushRank == obstacle.properties.pushRank &&
        this.id > obstacle.id)) {

      Vector2 awayDirection = obstacle.position - this.position;

      float awayDirectionMagnitude = awayDirection.magnitude;
      awayDirection = awayDirectionMagnitude > 0 ? awayDirection / awayDirectionMagnitude : awayDirection;

      Vector2 targetDirection = myTargetPosition - this.position;
      targetDirection = targetDirection != Vector2.zero ? targetDirection / targetDirection.magnitude : targetDirection;

      // pushAt is perpendicular to this obstacle's direction of travel and is flipped below toward
      // the pushed obstacle's side. The push is therefore aside, not ahead.
      Vector2 pushAt = new Vector2(-targetDirection.y, targetDirection.x);

      if (Vector2.Dot(pushAt, awayDirection) < 0) {
        pushAt = -pushAt;
      }

      // With awayness fixed at 1, the awayDirection term of pushBy is zero, so the push is
      // sideways only, with length equal to distance.
      float awayness = 1;
      float positionalAwayness;
      // The push falls off linearly between the controller's min and max distance. With min 1, max
      // 3 and a gap of 2, it is scaled by (3 - 2) / (3 - 1) = 0.5. Beyond max, nothing moves.
      if (awayDirectionMagnitude <= ObstacleController.get.pushMinDistance) {
        positionalAwayness = 1;
      } else if (awayDirectionMagnitude <= ObstacleController.get.pushMaxDistance) {
        positionalAwayness = (ObstacleController.get.pushMaxDistance - awayDirectionMagnitude) / (ObstacleController.get.pushMaxDistance - ObstacleController.get.pushMinDistance);
      } else {
        positionalAwayness = 0;
      }
      if (positionalAwayness > 0) {
        Vector2 pushBy = ((1 - awayness) * distance * awayDirection + awayness * distance * pushAt);
        pushBy *= positionalAwayness;

        Vector2 pushDirection = pushBy != Vector2.zero ? pushBy / pushBy.magnitude : pushBy;

        Vector2 pushedPosition = obstacle.position + pushBy;
            
        // A pushed position inside a non-pushable obstacle is moved out, backward along the push.
        // Only the first such obstacle found is handled.
        foreach (Obstacle o in obstacles) {
          if (o != obstacle && !o.properties.pushable && o.IsPointInside(pushedPosition)) {
            pushedPosition = o.GetEscapePoint(pushedPosition, -pushDirection);
            break;
          }
        }
        if (navMesh != null) {
          if (navMesh.IsPointOutside(Utilities.Vector2ToVector3(pushedPosition), ref obstacle.lastNavNode)) {

            // The ref argument lets these calls update obstacle.lastNavNode. The edges read next
            // come from the node left by this second call.
            if (!navMesh.IsPointOutside(Utilities.Vector2ToVector3(obstacle.position), ref obstacle.lastNavNode)) {
              bool foundIntersection = false;
              Line[] lines = obstacle.lastNavNode.GetLines();
              foreach(Line line in lines) {
                Vector2 intersectionPoint;
                foundIntersection = Line.LineIntersection(Utilities.Vector3ToVector2(line.start), Utilities.Vector3ToVector2(line.end), obstacle.position, pushedPosition, out intersectionPoint);
                if (foundIntersection) {
                  // The pushed obstacle stops where its push segment crosses a nav-mesh edge. This
                  // obstacle steps back by pushBy instead, escaping any non-pushable obstacle it
                  // lands in.
                  pushedPosition = intersectionPoint;

                  Vector2 moverAway = this.position - pushBy;
                  foreach (Obstacle o in obstacles) {
                    if (o != this && !o.properties.pushable && o.IsPointInside(moverAway)) {
                      moverAway = o.GetEscapePoint(moverAway, -pushDirection);
                      break;
                    }
                  }

                  this.position = moverAway;
                  break;
                }
              }
              // If no edge crosses, or the obstacle is already outside the mesh, it stays where it
              // is.
              if (!foundIntersection) {
                pushedPosition = obstacle.position;
              }
            } else {
              pushedPosition = obstacle.position;
            }
          }
        }
              
        obstacle.position = pushedPosition;
      }
    }
  }

  public bool IsOutsideWalkMesh() {
    bool isOutside = false;
    // True as soon as any safe-zone vertex is outside the nav mesh, and false when there is no
    // mesh.
    if (navMesh) {
      for (int i=0; i<safeZone.Count && !isOutside; i++) {
        isOutside = navMesh.IsPointOutside(Utilities.Vector2ToVector3(safeZone[i]), ref lastNavNode);
      }
    }
    return isOutside;
  }

  public bool IsPointInside(Vector2 point) {
    // Before safeZone exists, IsPointInside and LineCrosses report false and SqrDistance reports
    // 0.
    if (safeZone != null) {
      return safeZone.IsPointInside(point);
    }

    return false;
  }

  public float SqrDistance(Vector2 point) {
    if (safeZone == null) {
      return 0;
    }

    return safeZone.SqrDistance(point);
  }

  public bool LineCrosses(Vector2 lineStart, Vector2 lineEnd) {
    return safeZone != null && safeZone.LineCrosses(lineStart, lineEnd);
  }

  public Vector3 GetEscapePoint(Vector3 position, Quaternion rotation) {
    // The escape direction is the rotation's backward vector, -forward, converted to 2D.
    return Utilities.Vector2ToVector3(GetEscapePoint(Utilities.Vector3ToVector2(position), Utilities.Vector3ToVector2((rotation * -Vector3.forward))));
  }

  public Vector2 GetEscapePoint(Vector2 position, Vector2 escapeDirection) {
    Vector2[] intersections;
    // Casts a segment 1000 units long along escapeDirection and takes the first intersection the
    // safe zone reports. It nudges that point 0.001 further so it lies just past the boundary.
    // With no intersection, it logs and returns position unchanged.
    if (safeZone.LineIntersects(position, position + 1000 * escapeDirection, out intersections)) {
      return intersections[0] + 0.001f * escapeDirection;
    } else {
      Debug.LogWarning(string.Format("Could not escape from obstacle safe zone! Is the position {0} actually inside the safe zone?", position));
      return position;
    }
  }

  public override string ToString() {
    return string.Format("{0}", collider.gameObject.name);
  }

  public void Update() {
    // Runs at most once per frame, keyed on Time.frameCount.
    if (lastFrame != Time.frameCount) {
      lastFrame = Time.frameCount;

      // Only UpdatePoints sets boundsPoints, so a non-null value means the polygons were already
      // built.
      if (boundsPoints != null) {
        // already initialized - just update the already calculated vectors
        UpdateTranslation();
        UpdateRotation(ref currentRotation, colliderTransform.eulerAngles.y);
      } else {
        currentRotation = colliderTransform.eulerAngles.y;
        if (collider != null) {
          var center = collider.center;
          var size = collider.size;

          Bounds bounds = new Bounds(center, size);
          UpdatePoints(bounds, colliderTransform);
        } else {
          string objectString;
          if (agent != null) {
            objectString = "\"" + agent.name + "\"";
          } else {
            objectString = "the GameObject";
          }
          Debug.LogWarning(string.Format("Please add a physics Collider component to {0} if you want to use it as an obstacle", objectString));
        }
      }

      // Resetting the reference position each run makes the next UpdateTranslation shift the
      // polygons only by movement since this run.
      originalPosition = position;
    }
  }

  void UpdateTranslation() {
    Vector2 difference = position - originalPosition;

    silhouette.Translate(difference);
    safeZone.Translate(difference);
  }

  float currentRotation;
  public void UpdateRotation(ref float currentRotation, float newRotation) {
    // Works in degrees and rotates in radians. Going from 10 to 40 passes -30 degrees, about -0.52
    // rad, to Polygon.Rotate around the current position. The ref value changes only on a non-zero
    // rotation.
    float rotation = Mathf.Deg2Rad * (currentRotation - newRotation);

    if (rotation != 0) {
      silhouette.Rotate(rotation, position);
      safeZone.Rotate(rotation, position);

      currentRotation = newRotation;
    }
  }

  void UpdatePoints(Bounds bounds, Transform transform) {
    // Slots 0-3 are the box corners at min.y and slots 4-7 those at max.y, in world space. They
    // are converted to 2D before the hull is taken.
    boundsPoints = new Vector3[8];
    GetEndPoints(transform, bounds.min, bounds.max, ref boundsPoints, 0 + 0*4);
    GetEndPoints(transform, bounds.max, bounds.min, ref boundsPoints, 0 + 1*4);

    groundPoints = new Vector2[boundsPoints.Length];
    for (int i=0; i<boundsPoints.Length; i++) {
      groundPoints[i] = Utilities.Vector3ToVector2(boundsPoints[i]);
    }
    silhouette = ConvexHull2D.GetHull(groundPoints);

    safeZone = Polygon.Enlarge(silhouette, colliderTransform, ObstacleController.get.agentSizeRadius);
  }

  void GetEndPoints(Transform transform, Vector3 me, Vector3 other, ref Vector3[] points, int index) {
    // Fills four consecutive slots at me.y, mixing x and z from me and other. With me = min these
    // are (minx,miny,minz), (minx,miny,maxz), (maxx,miny,minz) and (maxx,miny,maxz).
    points[index++] = transform.TransformPoint(me);
    points[index++] = transform.TransformPoint(new Vector3(me.x, me.y, other.z));
    points[index++] = transform.TransformPoint(new Vector3(other.x, me.y, me.z));
    points[index  ] = transform.TransformPoint(new Vector3(other.x, me.y, other.z));
  }

  /// <summary>
  /// Builds lineStart, then vertices from one slice of the polygon, then lineEnd. Left walks
  /// forward from sliceStart to sliceEnd, anything else backward from sliceEnd to sliceStart. The
  /// first loop skips until a vertex lies on the pointLocation side of the line from lineStart to
  /// the vertex after it. The second loop adds following vertices while each stays on that side of
  /// the line from the last added point to lineEnd.
  /// </summary>
  AvoidancePath GetSlicePath(Polygon polygon, Vector2 lineStart, Vector2 lineEnd, int sliceStart, int sliceEnd, int sliceLength, PointLocation pointLocation) {
    AvoidancePath slicePath = new AvoidancePath(2 + sliceLength);
    slicePath.Add(lineStart);

    bool findNext = pointLocation == PointLocation.Left;

    int currentIndex, endIndex;
    if (findNext) {
      currentIndex = sliceStart;
      endIndex = sliceEnd;
    } else {
      currentIndex = sliceEnd;
      endIndex = sliceStart;
    }

    int nextIndex;

    while(currentIndex != endIndex) {
      if (findNext) {
        nextIndex = polygon.NextVertexIndex(currentIndex);
      } else {
        nextIndex = polygon.PrevVertexIndex(currentIndex);
      }

      if (Line.GetPointLocation(polygon[currentIndex], lineStart, polygon[nextIndex]) == pointLocation) {
        slicePath.Add(polygon[currentIndex]);
        break;
      }

      currentIndex = nextIndex;
    }

    if (currentIndex == endIndex) {
      slicePath.Add(polygon[currentIndex]);
    }

    while (currentIndex != endIndex) {
      if (findNext) {
        currentIndex = polygon.NextVertexIndex(currentIndex);
      } else {
        currentIndex = polygon.PrevVertexIndex(currentIndex);
      }

      if (Line.GetPointLocation(polygon[currentIndex], slicePath[slicePath.Count - 1], lineEnd) != pointLocation) {
        break;
      }

      slicePath.Add(polygon[currentIndex]);
    }

    slicePath.Add(lineEnd);
    
    return slicePath;
  }

  AvoidancePath[] GetAvoidancePaths(Vector2 lineStart, Vector2 lineEnd) {
    // Classifies safeZone vertices by side of lineStart-lineEnd from vertex 0 and stops at the
    // second side change. Take a square where vertex i+1 follows i, vertices 1 and 2 are Left, and
    // 0 and 3 are Right. Then start is 1, slicedLength is 2 and currentIndex is 3. paths[0] covers
    // 1-2 on the Left, and paths[1] covers 3-0 on the Right with length 4 - 2 = 2. The line must
    // have vertices on both sides.
    int numberOfDifferences = 0;
    int start = -1;
    int slicedLength = 0;

    int currentIndex = 0;
    PointLocation endContextA = PointLocation.On;
    PointLocation startContextA = Line.GetPointLocation(safeZone[currentIndex], lineStart, lineEnd);
    
    while (numberOfDifferences < 2) {
      currentIndex = safeZone.NextVertexIndex(currentIndex);

      endContextA = Line.GetPointLocation(safeZone[currentIndex], lineStart, lineEnd);
      if (endContextA != startContextA) {
        ++numberOfDifferences;
        if (numberOfDifferences == 1) {
          start = currentIndex;
          startContextA = endContextA;
        }
      }
      if (numberOfDifferences == 1) {
        ++slicedLength;
      }
    }

    // This assigns the paths field, which DrawGizmo draws.
    paths = new AvoidancePath[2];
    paths[0] = GetSlicePath(safeZone, lineStart, lineEnd, start, safeZone.PrevVertexIndex(currentIndex), slicedLength, startContextA);
    paths[1] = GetSlicePath(safeZone, lineStart, lineEnd, currentIndex, safeZone.PrevVertexIndex(start), safeZone.Count-slicedLength, endContextA);

    return paths;
  }

  public Vector2 GetAvoidancePoint(Vector2 lineStart, Vector2 lineEnd) {
    return GetAvoidancePath(lineStart, lineEnd)[0];
  }

  public AvoidancePath GetAvoidancePath(Vector2 lineStart, Vector2 lineEnd) {
    AvoidancePath validPath = new AvoidancePath();
    Vector2 origLineEnd = lineEnd;

    bool pointOnLine = false;
    for (int i=0; i<safeZone.Count; i++) {
      if (lineStart == safeZone[i]) {
        // An endpoint exactly on a safe-zone vertex moves 0.01 along that vertex's normal. If the
        // nudged segment then misses the zone, the original end is returned alone.
        lineStart += safeZone.GetVertexNormal(i) * 0.01f;
        pointOnLine = true;
      }

      if (lineEnd == safeZone[i]) {
        lineEnd += safeZone.GetVertexNormal(i) * 0.01f;
        pointOnLine = true;
      }
    }
    if (pointOnLine && !safeZone.LineIntersects(lineStart, lineEnd)) {
      validPath.Add(origLineEnd);
      return validPath;
    }

    AvoidancePath[] paths = GetAvoidancePaths(lineStart, lineEnd);

    // Agent obstacles compare movement-weighted lengths and others plain lengths, as
    // AvoidancePath.GetLength decides. On a tie, paths[0] is chosen.
    if (paths.Length > 1 && paths[1].GetLength(collider, agent, ref lastNavNode) < paths[0].GetLength(collider, agent, ref lastNavNode)) {
      shortestPath = paths[1];
    } else {
      shortestPath = paths[0];
    }

    // Drops leading points equal to the possibly nudged lineStart, so GetAvoidancePoint gets the
    // first real waypoint.
    for (int i=0; i<shortestPath.Count; i++) {
      if (shortestPath[i] != lineStart) {
        for (int j = i; j < shortestPath.Count; j++) {
          validPath.Add(shortestPath[j]);
        }
        break;
      }
    }

    return validPath;
  }

  public bool ObstacleIntersects(Obstacle other) {
    bool intersects = false;
    // Only this obstacle's safe-zone vertices are tested against the other's zone, and the loop
    // stops at the first one inside.
    for (int i=0; i<safeZone.Count && !intersects; intersects = other.IsPointInside(safeZone[i]), i++) ;
    return intersects;
  }

  public void DrawGizmo(bool error) {
    // Error mode swaps blue and cyan for magenta and red. Path 0 is magenta, the other path green,
    // and the chosen path is drawn last in yellow.
    GizmoUtilities.DrawPolygon(silhouette, error ? Color.magenta : Color.blue);
    GizmoUtilities.DrawPolygon(safeZone, error ? Color.red : Color.cyan);

    if (paths != null) {
      for (int i = 0; i < paths.Length; i++) {
        GizmoUtilities.DrawPolyline(paths[i].GetPoints(), i != 0 ? Color.green : Color.magenta);
      }
    }
    if (shortestPath != null) {
      GizmoUtilities.DrawPolyline(shortestPath.GetPoints(), Color.yellow);
    }
  }
}
