/*
 * Keeps one shared registry of Obstacle objects keyed by collider instance ID and uses it to
 * adjust agents' movement targets. GetSafeTargetPosition first collects nearby obstacles through a
 * physics sphere query, then moves the target out of any blocker that contains it. It then detours
 * around blockers that cross the straight path, one at a time, and finally lets a pushing agent
 * push pushable obstacles. The get accessor or UpdateAllSafeZones must run Init before the
 * registry is used, because the dictionary starts null. Polygon supplies the 2D vertex geometry:
 * enlarging an outline, point-in-polygon and segment tests, distance, rotation and translation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ObstacleController : MonoBehaviour
{
    /// <summary>
    /// Result of GetSafeTargetPosition. AVOID wins over UNREACHABLE because it is assigned later,
    /// whenever at least one detour was made.
    /// </summary>
    public enum Avoidance
    {
        NONE,           // Basic case, path is clear
        AVOID,          // The path is blocked, but a new target has been set
        UNREACHABLE     // The target is inside an obstacle and no path around obstacles has been set
    };

    public float viewRadius = 3;                        // How far to look for obstacles
    public float agentSizeRadius = 0.35f;
    public float pushMinDistance = 0.55f;
    public float pushMaxDistance = 1f;
    public LayerMask obstacleLayers;                  // Layers to filter to determine what's an obstacle
    /// <summary>
    /// Registry keyed by collider instance ID. It is created only in Init, so it stays null until
    /// the get accessor or UpdateAllSafeZones has run.
    /// </summary>
    private Dictionary<int, Obstacle> obstacles;
    /// <summary>
    /// Scratch list from the latest GetNearbyObstacles call, overwritten for each agent by
    /// GetSafeTargetPosition and MoveToSafety.
    /// </summary>
    private Obstacle[] nearbyObstacles;
    private bool initialized = false;
    /// <summary>
    /// Copied from obstacleLayers only in Init, so a later change to the inspector field has no
    /// effect until Init runs again.
    /// </summary>
    private int obstacleMask;

    private static ObstacleController instance = null;
    /// <summary>
    /// Lazily finds the controller in the scene, initializes it once and keeps it across scene
    /// loads. It returns null when the scene has none.
    /// </summary>
    public static ObstacleController get {
        get {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ObstacleController)) as ObstacleController;
                if (instance != null)
                {
                    if(!instance.initialized) {
                        instance.Init();
                    }
                    DontDestroyOnLoad(instance);    // Keep instance 'alive'
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// A second controller removes its own game object once an instance is cached, so only the
    /// cached one stays active. Disabling it stops its callbacks before the deferred Destroy takes
    /// effect.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            enabled = false;
        }
    }

    /// <summary>
    /// Replaces the registry with an empty one, so calling it again discards every earlier
    /// registration.
    /// </summary>
    private void Init()
    {
        obstacles = new Dictionary<int, Obstacle>();
        obstacleMask = obstacleLayers.value;
        initialized = true;
    }

    /// <summary>
    /// The dictionary key is the ID of the newly added BoxCollider, while the Obstacle is built
    /// from puppet.collider. A new collider is added on each call, so calling twice for one puppet
    /// creates two colliders and two entries.
    /// </summary>
    public void AddObstacle(Agent agent, GameObject puppet, Obstacle.Shape shape)
    {
        if (shape != Obstacle.Shape.NONE)
        {
            puppet.layer = Globals.ObstacleLayer;

            // CIRCLE is treated as BOX, so every shape other than NONE and BOX only logs a
            // warning.
            if (shape == Obstacle.Shape.CIRCLE)
                shape = Obstacle.Shape.BOX;

            if (shape == Obstacle.Shape.BOX)
            {
                BoxCollider boxCollider = puppet.AddComponent(typeof(BoxCollider)) as BoxCollider;
                boxCollider.size = agent.template.obstacleSize;
                boxCollider.center = Vector3.up * (boxCollider.size.y / 2);
                obstacles.Add(boxCollider.GetInstanceID(), new Obstacle(agent, puppet.collider));
            }
            else
            {
                Debug.LogWarning(string.Format("Unsupported obstacle shape for \"{0}\". Obstacle avoidance will ignore this obstacle's existence", puppet.name), puppet);
            }
        }
        else
        {
            Debug.LogWarning(string.Format("Cannot make \"{0}\" an obstacle when its obstacle shape is {1}", puppet.name, shape), puppet);
        }
    }

    [ContextMenu("TEST")]
    private void TEST()
    {
    }

    /// <summary>
    /// The agent's puppet collider must already be registered, or the dictionary lookup throws.
    /// targetPosition is rewritten only when the result is not NONE. An agent with no puppet
    /// collider gets NONE and an unchanged target.
    /// </summary>
    public Avoidance GetSafeTargetPosition(Agent agent, float distance, ref Vector3 targetPosition)
    {
        Avoidance avoidance = Avoidance.NONE;

        if (agent.puppetCollider != null)
        {
            Vector2 origin = Utilities.Vector3ToVector2(agent.position);
            Vector2 target = Utilities.Vector3ToVector2(targetPosition);

            // This also registers obstacles seen for the first time and leaves out the agent's own
            // collider.
            nearbyObstacles = GetNearbyObstacles(agent);

            // Resolve any issues where the target is inside an obstacle
            // Prioritize the target resolution first so that the target reachability is set before we iterate through intersection issues
            Vector2 avoidanceTarget = target;               // Where the avoidance script will attempt to pull the agent towards
            Obstacle obstacle = obstacles[agent.puppetCollider.GetInstanceID()];
            foreach (Obstacle obs in nearbyObstacles) {
                // A blocker counts only if it blocks, does not move, contains the target, and
                // cannot be pushed by this agent. For example, if the agent has pushRank 1, a
                // pushable obstacle with pushRank 2 acts as a wall, while one with pushRank 1 is
                // ignored.
                if (obs.properties.blocking && (!obs.properties.pushable || obs.properties.pushRank > obstacle.properties.pushRank) && !obs.properties.moving && obs.IsPointInside(target))
                {
                    avoidance = Avoidance.UNREACHABLE;
                    // The escape direction points from the target back toward the agent. Every
                    // obstacle that contains the target is handled in turn, so with overlapping
                    // obstacles the last one decides the target.
                    avoidanceTarget = obs.GetEscapePoint(target, origin - target);
                    // If the escape point lands inside another static, non-pushable blocker, the
                    // target falls back to the agent's own position. This inner check ignores
                    // pushRank.
                    foreach (Obstacle obs2 in nearbyObstacles)
                    {
                        if (obs2 != obs && obs2.properties.blocking && !obs2.properties.pushable && !obs2.properties.moving && obs2.IsPointInside(avoidanceTarget))
                        {
                            avoidanceTarget = origin;
                        }
                    }
                }
            }

            // Don't bother to iterate over each obstacle, just the ones that are intersecting the path to the target
            List<Obstacle> seenObstacles = new List<Obstacle>(nearbyObstacles.Length);
            bool searchForIntersections = true;
            // Each pass takes the first unseen blocker that crosses the segment from origin to
            // avoidanceTarget, moves the target around it and starts the scan again. If that
            // blocker's avoidance point equals the current target, the break ends the loop even if
            // other blockers cross the path.
            while (searchForIntersections)
            {
                // by default break out of the while loop, we'll force a reset if an intersection pops up
                searchForIntersections = false;

                foreach (Obstacle obs in nearbyObstacles)
                {
                    if (obs.properties.blocking && (!obs.properties.pushable || obs.properties.pushRank > obstacle.properties.pushRank) && !obs.properties.moving && !seenObstacles.Contains(obs) && obs.LineCrosses(origin, avoidanceTarget))
                    {
                        Vector2 oldTarget = avoidanceTarget;
                        // origin never changes, so each pass tests the straight segment from the
                        // agent to the newest detour point.
                        avoidanceTarget = obs.GetAvoidancePoint(origin, avoidanceTarget);
                        if (avoidanceTarget != oldTarget)
                        {
                            seenObstacles.Add(obs);
                            searchForIntersections = true;
                        }
                        break;
                    }
                }

            }

            // Any detour overrides an earlier UNREACHABLE result.
            if (seenObstacles.Count > 0) {
                avoidance = Avoidance.AVOID;
            }

            // Push obstacles that are regarded as 'pushing' (capable of doing so)
            if (obstacle.properties.pushing && avoidanceTarget != obstacle.position)
            {
                // Every pushable nearby obstacle is passed to PushObstacle together with the final
                // target, the caller's distance and the full nearby list.
                foreach (Obstacle obs in nearbyObstacles)
                {
                    if (obs.properties.pushable)
                        obstacle.PushObstacle(avoidanceTarget, obs, distance, nearbyObstacles);
                }
            }

            if (avoidance != Avoidance.NONE)
                targetPosition = Utilities.Vector2ToVector3(avoidanceTarget);
        }

        return avoidance;
    }

    /*
     * Prepares an obstacle for avoidance purposes
     */
    public void MakeObstacleDynamic(Agent agent, bool dynamic)
    {
        if (agent.puppetCollider != null)
        {
            if (obstacles[agent.puppetCollider.GetInstanceID()] is Obstacle)
            {
                obstacles[agent.puppetCollider.GetInstanceID()].properties.pushing = dynamic;
                obstacles[agent.puppetCollider.GetInstanceID()].properties.blocking = !dynamic;
                obstacles[agent.puppetCollider.GetInstanceID()].properties.moving = dynamic;
            }
        }
    }

    /*
     * Moves agents out of an obstacle
     */
    public void MoveToSafety(Agent[] agents)
    {
        foreach (Agent agent in agents)
        {
            if (agent.inScene && agent.puppetCollider != null)
            {
                nearbyObstacles = GetNearbyObstacles(agent);
                foreach (Obstacle obs in nearbyObstacles)
                {
                    if (obs.IsPointInside(agent.position))
                    {
                        agent.position = obs.GetEscapePoint(agent.position, agent.rotation);
                        break;
                    }
                }
            }
        }
    }

    /*
     * Returns whether the supplied position is outside every known obstacle.
     */
    public bool IsPositionSafe(Vector3 position)
    {
        bool result = true;
        Vector2 pos = Utilities.Vector3ToVector2(position);
        foreach (Obstacle obs in obstacles.Values)
        {
            if (obs.IsPointInside(pos))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /*
     * Returns the obstacles within view radius of the agent, excluding the agent itself
     *  An obstacle that has been detected before is updated
     *  An obstacle that has not been detected before is registered
     */
    public Obstacle[] GetNearbyObstacles(Agent agent)
    {
        Obstacle[] obs;
        Collider[] colliders = Physics.OverlapSphere(agent.position, viewRadius, obstacleMask);

        // Obstacles are ones that are within a certain range, find all of them
        if (colliders.Length > 0)
        {
            List<Obstacle> nearbyObstacles = new List<Obstacle>(colliders.Length);

            foreach (Collider col in colliders)
            {
                int id = col.GetInstanceID();
                if (id != agent.puppetCollider.GetInstanceID())     // Don't include ourselves
                {
                    Obstacle o;
                    if (obstacles.ContainsKey(id))
                    {
                        o = obstacles[id];
                        o.Update();
                    }
                    else
                    {
                        o = new Obstacle(col);
                        obstacles.Add(id, o);
                    }

                    nearbyObstacles.Add(o);
                }
            }

            obs = nearbyObstacles.ToArray();
        }
        else
        {
            obs = new Obstacle[0];
        }

        return obs;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Registers every obstacle-layer collider, replacing existing entries. Any Obstacle previously
    /// built with its agent is therefore rebuilt from the collider alone. In play mode, agents
    /// whose colliders are still missing are added afterwards with their agent.
    /// </summary>
    [ContextMenu("Update All Safe Zones")]
    private void UpdateAllSafeZones()
    {
        if (!initialized || obstacles == null)
            Init();

        // A radius of 100000 around the world origin stands in for the whole scene.
        Collider[] colliders = Physics.OverlapSphere(Vector3.zero, 100000, obstacleMask);
        foreach (Collider col in colliders)
        {
            if (!obstacles.ContainsKey(col.GetInstanceID()))
            {
                obstacles.Add(col.GetInstanceID(), new Obstacle(col));
            }
            else
            {
                obstacles[col.GetInstanceID()] = new Obstacle(col);
            }
        }

        if (Application.isPlaying)
        {
            // In play mode, initialized is set here only when a GameController exists.
            if (GameController.get != null)
            {
                // Update all agents in scene
                foreach (Agent a in GameController.get.agents)
                {
                    if (a.puppetCollider != null)
                    {
                        int id = a.puppetCollider.GetInstanceID();
                        if (!obstacles.ContainsKey(id))
                        {
                            obstacles.Add(id, new Obstacle(a, a.puppetCollider));
                        }
                    }
                }
                initialized = true;
            }
            else
            {
                Debug.LogWarning("Unable to initialize ObstacleController for agents because no GameController was found");
            }
        }
    }

    /// <summary>
    /// Runtime switch flipped by the Toggle draw menu item; it is not serialized.
    /// </summary>
    private bool drawGizmos = true;

    [ContextMenu("Toggle draw")]
    private void ToggleDraw()
    {
        drawGizmos = !drawGizmos;
    }

    /// <summary>
    /// Outside play mode the registry is rebuilt on every gizmo pass; in play mode it keeps the
    /// obstacles built with their agents. An obstacle is highlighted when it overlaps any other obstacle
    /// or when IsOutsideWalkMesh reports true. The overlap check compares every pair, so its cost
    /// grows with the square of the obstacle count.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (drawGizmos)
        {
            if (Application.isEditor && !Application.isPlaying)
                UpdateAllSafeZones();

            if (obstacles != null)
            {
                foreach (KeyValuePair<int, Obstacle> o1 in obstacles)
                {
                    bool intersects = false;
                    foreach (KeyValuePair<int, Obstacle> o2 in obstacles)
                    {
                        if (!intersects && o1.Value != o2.Value && o2.Value.ObstacleIntersects(o1.Value))
                            intersects = true;
                    }

                    bool outsideWalkMesh = o1.Value.IsOutsideWalkMesh();

                    o1.Value.DrawGizmo(intersects || outsideWalkMesh);
                }
            }
        }
    }
}

/// <summary>
/// Ordered vertex list in which the last vertex connects back to the first to close the outline.
/// </summary>
public class Polygon : List<Vector2>
{
    public Polygon(int capacity) : base(capacity)
    {
    }

    public Polygon(Vector2[] points) : base(points) { }

    public Vector2 PrevVertex(int currentIndex)
    {
        return this[PrevVertexIndex(currentIndex)];
    }

    public Vector2 NextVertex(int currentIndex)
    {
        return this[NextVertexIndex(currentIndex)];
    }

    /// <summary>
    /// Indices wrap around: with Count 4, the previous index of 0 is 3 and the next index of 3 is
    /// 0.
    /// </summary>
    public int PrevVertexIndex(int currentIndex)
    {
        return (currentIndex == 0 ? Count - 1 : currentIndex - 1);
    }

    public int NextVertexIndex(int currentIndex)
    {
        return (currentIndex == Count - 1 ? 0 : currentIndex + 1);
    }

    /// <summary>
    /// Works in the transform's frame: each point is shifted by the transform position and rotated
    /// by its y angle. Each vertex is then pushed along its vertex normal, and the points are
    /// rotated and shifted back. Which side the points move to follows the polygon's winding.
    /// </summary>
    public static Polygon Enlarge(Polygon originalPoints, Transform transform, float amount)
    {
        Polygon newPoints = new Polygon(originalPoints.Count);
        Polygon rotatedPoints = new Polygon(originalPoints.ToArray());

        float angle = transform.eulerAngles.y * Mathf.Deg2Rad;

        for (int i = 0; i < rotatedPoints.Count; i++)
        {
            rotatedPoints[i] -= Utilities.Vector3ToVector2(transform.position);
            rotatedPoints[i] = new Vector2(rotatedPoints[i].x * Mathf.Cos(angle) - rotatedPoints[i].y * Mathf.Sin(angle),
                                            rotatedPoints[i].y * Mathf.Cos(angle) + rotatedPoints[i].x * Mathf.Sin(angle));
        }

        for (int i = 0; i < rotatedPoints.Count; i++)
        {
            Vector2 normal = GetVertexNormal(rotatedPoints, i);

            // Unitize gradient of normal
            var divisor = Mathf.Max(Mathf.Abs(normal.x), Mathf.Abs(normal.y));  // both components of normal are in range [-1...1], with L = 1, we can just chose the bigger abs value to divide by thus saving a costly sqrt calculation
            var unit = new Vector2(normal.x * (1 / divisor), normal.y * (1 / divisor));

            // Add the point to the normal, scaled by the desired boundary increase
            newPoints.Add(rotatedPoints[i] + unit * amount);
        }

        // Rotate back
        for (int i = 0; i < newPoints.Count; i++)
        {
            newPoints[i] = new Vector2(newPoints[i].x * Mathf.Cos(-angle) - newPoints[i].y * Mathf.Sin(-angle), newPoints[i].y * Mathf.Cos(-angle) + newPoints[i].x * Mathf.Sin(-angle));
            newPoints[i] += Utilities.Vector3ToVector2(transform.position);
        }

        return newPoints;
    }

    /*
     * Get the 'normal' of a vertex in the polygon shape
     */
    public Vector2 GetVertexNormal(int pointIndex)
    {
        return GetVertexNormal(this, pointIndex);
    }

    /// <summary>
    /// Adds the left-hand unit perpendiculars of the incoming and outgoing edges. For example,
    /// edges (1,0) then (0,1) give (0,1) + (-1,0) = (-1,1). The result is not normalized: its
    /// length is 2 on a straight run and shrinks at sharper corners.
    /// </summary>
    public static Vector2 GetVertexNormal(Polygon points, int pointIndex)
    {
        Vector2 firVector = points[pointIndex] - points.PrevVertex(pointIndex);
        Vector2 secVector = points.NextVertex(pointIndex) - points[pointIndex];

        // Normal is just the perpendicular of each direction
        firVector = new Vector2(-firVector.y, firVector.x); // could be secVec.x, -secVec.y
        secVector = new Vector2(-secVector.y, secVector.x);

        // The normals are the 'unit' versions of our vectors, divide each by their respective magnitudes
        firVector /= firVector.magnitude;
        secVector /= secVector.magnitude;

        // Add for scale, drawing normal will show us
        Vector2 normal = firVector + secVector;     // normal.normalized to get unit vector if you don't intend to multiply
        return normal;
    }

    // Find if a point is in the polygon or not
    public bool IsPointInside(Vector2 point)
    {
        int i;
        int j;
        int nvert = Count;
        bool c;
        if (nvert >= 3)
        {

            bool prevVertexRight;
            float testX = point.x, testY = point.y;

            j = nvert - 1;
            bool yj = this[j].y >= testY;
            i = 0;
            bool yi;
            c = false;
            bool firstCrossingFound = false;
            for (int k = nvert + 1; k > 1; k--)
            {
                yi = this[i].y >= testY;
                if (yj != yi)
                {
                    prevVertexRight = this[j].x >= testX;
                    if (prevVertexRight == (this[i].x >= testX))
                    {
                        if (prevVertexRight)
                            c = !c;
                    }
                    else
                    {
                        // Computes the x where the edge crosses the horizontal line y = point.y
                        // and compares it with point.x.
                        if ((this[i].x - (this[i].y - testY) * (this[j].x - this[i].x) / (this[j].y - this[i].y)) >= testX)
                            c = !c;
                    }
                    // The scan stops after the second edge that spans point.y; a convex outline
                    // has at most two such edges.
                    if (firstCrossingFound)
                        break;
                    firstCrossingFound = true;
                }
                yj = yi;
                j = i;
                i++;
            }
        }
        else
        {
            c = false;
        }

        return c;
    }

    /// <summary>
    /// Produces "(a, b, c)". An empty polygon yields just "(".
    /// </summary>
    public override string ToString()
    {
        string value = "(";

        for (int i = 0; i < Count - 1; i++)
            value += this[i] + ", ";

        if (Count > 0)
            value += this[Count-1] + ")";

        return value;
    }

    /// <summary>
    /// Tests every edge, including the closing edge from the last vertex to the first, and stops at
    /// the first hit.
    /// </summary>
    public bool LineIntersects(Vector2 lineStart, Vector2 lineEnd)
    {
        bool value = false;
        for (int i = 0; i < Count && value == false; i++)
        {
            if (Line.LineIntersection(lineStart, lineEnd, this[i], NextVertex(i)))
                value = true;
        }
        return value;
    }

    /// <summary>
    /// Collects at most two intersection points in edge order and returns true if any were found.
    /// </summary>
    public bool LineIntersects(Vector2 lineStart, Vector2 lineEnd, out Vector2[] intersections)
    {
        List<Vector2> intersect = new List<Vector2>();
        Vector2 result;
        // Don't force two intersections
        for (int i = 0; i < Count && intersect.Count < 2; i++)
        {
            if (Line.LineIntersection(lineStart, lineEnd, this[i], NextVertex(i), out result))
                intersect.Add(result);
        }
        intersections = intersect.ToArray();
        return intersections.Length > 0;
    }

    /// <summary>
    /// Returns the direction, in vertex order, of the first edge the segment hits, or zero when no
    /// edge is hit.
    /// </summary>
    public bool LineIntersectionEdge(Vector2 lineStart, Vector2 lineEnd, out Vector2 edgeVector)
    {
        bool value = false;
        edgeVector = Vector2.zero;
        Vector2 result;

        for (int i = 0; i < Count && value == false; i++)
        {
            if (Line.LineIntersection(lineStart, lineEnd, this[i], NextVertex(i), out result))
            {
                edgeVector = NextVertex(i) - this[i];
                value = true;
            }
        }
        return value;
    }

    public bool LineCrosses(Vector2 lineStart, Vector2 lineEnd)
    {
        bool value = false;
        for (int i = 0; i < Count && value == false; i++)
        {
            if (Line.LinesCross(lineStart, lineEnd, this[i], NextVertex(i)))
                value = true;
        }
        return value;
    }

    /*
     * Returns the shortest distance to the polygon from the supplied point
     */
    public float Distance(Vector2 point)
    {
        return Mathf.Sqrt(SqrDistance(point));
    }
    /// <summary>
    /// Minimum squared distance over all edges. An empty polygon yields float.MaxValue.
    /// </summary>
    public float SqrDistance(Vector2 point)
    {
        float value = float.MaxValue;
        for (int i = 0; i < Count; i++)
        {
            float dist = Line.SqrDistance(this[i], NextVertex(i), point);
            value = Mathf.Min(dist, value);
        }
        return value;
    }

    /// <summary>
    /// Turns counter-clockwise by angle in radians about origin. For example, (1,0) turned by π/2
    /// about (0,0) becomes (0,1).
    /// </summary>
    public void Rotate(float angle, Vector2 origin)
    {
        for (int i = 0; i < Count; i++)
        {
            float testAngleSin = Mathf.Sin(angle), testAngleCos = Mathf.Cos(angle);
            this[i] = new Vector2(origin.x + (testAngleCos * (this[i].x - origin.x) - testAngleSin * (this[i].y - origin.y)), origin.y + (testAngleSin * (this[i].x - origin.x) + testAngleCos * (this[i].y - origin.y)));
        }
    }

    /// <summary>
    /// Moves every vertex in place by the same offset.
    /// </summary>
    public void Translate(Vector2 translation)
    {
        for (int i = 0; i < Count; i++)
            this[i] += translation;
    }
}
