/*
 * Configures a walking action toward a target point and estimates its duration from a path. The
 * path is a straight segment when pathfinding is ignored or no pathfinder exists, and otherwise
 * comes from the scene's navigation mesh. GetExecutionTime and DrawGizmo both move the ref
 * position to target, so the next action in a chain starts there. The path is kept in a field so
 * the gizmo can draw it, and it is only refreshed while isDirty is set and no error was found.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Move")]
public class MoveActionComponent : AgentActionComponent
{
	public Vector3 target;
	public MovementType movementType;

	public bool ignorePathfinding;

	public float customSpeed;
	public string customAnimation = "";

	/// <summary>
	/// Last path from GetExecutionTime. It can be null, and it keeps its old value while an error
	/// blocks recalculation.
	/// </summary>
	NavPath path;

	/// <summary>
	/// Indexed by the integer value of movementType. An error draws red instead.
	/// </summary>
	static Color[] gizmoLineColors = new Color[] { Color.white, Color.cyan, Color.magenta };

	public override AgentAction GetAction()
	{
		return new MoveAction(target, movementType, ignorePathfinding, customSpeed, customAnimation);
	}

	public override float GetExecutionTime(ref Vector3 position)
	{
		CheckForErrors(false);
		
		if(isDirty && !error)
		{
			path = CalculatePath(position, agent);
			if(path != null)
			{
				// Time is travel distance over speed, e.g. 10 m at 2 m/s gives 5 s. A speed of 0
				// or less gives 0.
				lastExecutionTime = GetSpeed(agent) <= 0 ? 0 : path.GetTravelDistance(position) / GetSpeed(agent);
			}
			else
			{
				lastExecutionTime = 0;
			}

			isDirty = false;
		}

		position = target;
		return lastExecutionTime;
	}

	public override string GetLabel(bool adv)
	{
		return !adv ? "Move" : string.Format("{1} ({0} m/s)", GetSpeed(agent), !ignorePathfinding ? "Follow path" : "Move straight");
	}

	public override void DrawGizmo(ref Vector3 position)
	{
		var lineColor = !error ? gizmoLineColors[(int) movementType] : Color.red;

		if(path != null)
		{
			GizmoUtilities.DrawLine(position, path[0], lineColor);
			path.Draw(lineColor);
		}
		else
		{
			GizmoUtilities.DrawLine(position, target, Color.red);
			GizmoUtilities.DrawSphere(target, 0.5f, Color.red * 5, 0.3f);
		}

		position = target;
	}

	protected override void CheckForErrors(bool verbose)
	{
		error = false;

		// Checks run in order, and only the first failure is reported.
		if(agent.scene == Scene.None)
		{
			error = true;
			if(verbose == true)
			{
				Debug.LogWarning(string.Format("The agents scene is none, this agent shouldn't be walking around"));
			}
		}
		else if(ignorePathfinding == false && PathFinder.get == null)
		{
			error = true;
			if(verbose == true)
			{
				Debug.LogWarning(string.Format("Trying to use pathfinder but no pathfinder found"));
			}
		}
		else if(ignorePathfinding == false && PathFinder.get != null && PathFinder.get.HasMesh(agent.scene) == false)
		{
			error = true;
			if(verbose == true)
			{
				Debug.LogWarning(string.Format("The pathfinder didn't have a mesh for {0}", agent.scene));
			}
		}
		else if(GetSpeed(agent) <= 0)
		{
			error = true;
			if(verbose == true)
			{
				Debug.LogWarning(string.Format("The agents speed is {0}. Speed must be greater than 0", GetSpeed(agent)));
			}
		}
		else if(agent.template.HasAnimation(GetAnimationName(agent)) == false)
		{
			error = true;
			if(verbose == true)
			{
				Debug.LogWarning(string.Format("The agent doesn't have an animation named \"{0}\"", GetAnimationName(agent)));
			}
		}
	}

	float GetSpeed(Agent agent)
	{
		// CUSTOM uses customSpeed, and other types read the template's per-type speed table.
		return movementType == MovementType.CUSTOM ? customSpeed : agent.template.movement.speed[movementType];
	}

	string GetAnimationName(Agent agent)
	{
		switch(movementType)
		{
			case MovementType.NORMAL:
			case MovementType.FAST:
				return agent.template.movement.animation[movementType];
			case MovementType.CUSTOM:
				return customAnimation;
			// Unhandled types log an error and fall back to the normal walking animation.
			default:
				Debug.LogError(string.Format("MovementType {0} not handled", movementType));
				return agent.template.movement.animation[MovementType.NORMAL];
		}
	}

	NavPath CalculatePath(Vector3 currentPosition, Agent agent)
	{
		bool usePathfinding = ignorePathfinding == false && PathFinder.get != null;
		// Without pathfinding, the path is a direct segment from the current position to target.
		return usePathfinding == false ? new NavPath(currentPosition, target, true) : PathFinder.get.GetMesh(agent.scene).FindPath(currentPosition, target, agent.template.costFactors);
	}
}
