/*
 * Walks an agent along a path to a target point, covering one frame's worth of distance per
 * Execute. Init builds the path and faces the first waypoint. It queues a looping, blended walk
 * animation when the path is longer than one frame's step, and marks the agent as a dynamic
 * obstacle. Execute advances through the waypoints until the last one is reached. Done queues an
 * idle animation, mutes the player's move sound and clears the dynamic-obstacle flag. The path and
 * waypoint index are kept across save and load.
 */
using System.Collections;

using UnityEngine;

public class MoveAction : AgentAction {
	public Vector3 target;
	public MovementType movementType;
	public bool ignorePathfinding;
	public float customSpeed;
	public string customAnimation = "";
	
	/// <summary>
	/// Waypoints to follow. pathIndex is the waypoint currently being approached; CalculatePath and
	/// Done reset it to 0.
	/// </summary>
	private NavPath path;
	private int pathIndex;
	
	/// <summary>
	/// Static, so every MoveAction shares one sound clip. Done mutes it when the agent's puppet is
	/// on the player layer.
	/// </summary>
	private static SoundClip sound;

	public MoveAction() : this(Vector3.zero) {}
	public MoveAction(Vector3 target) : this(target, MovementType.NORMAL) {}
	public MoveAction(Vector3 target, MovementType movementType) : this(target, movementType, false, 0f, "") {}
	public MoveAction(Vector3 target, MovementType movementType, bool ignorePathfinding, float customSpeed, string customAnimation) {
		this.target = target;
		this.movementType = movementType;
		this.ignorePathfinding = ignorePathfinding;
		this.customSpeed = customSpeed;
		this.customAnimation = customAnimation;
	}
	
	public override void Init(Agent agent)
	{
		base.Init(agent);
		
		path = CalculatePath(agent.position, agent);
		agent.LookAt(path[pathIndex]);
		
		// One frame's travel distance; for example, speed 3 at deltaTime 0.02 gives 0.06.
		float distancePerStep = GetSpeed(agent) * Time.deltaTime;
		
		float distance = 0;
		Vector3 previousPosition = agent.position;
		// Sums the segment lengths, starting from the agent's current position, after each
		// waypoint is adjusted for obstacles.
		for(int i = 0; i < path.Count; i++)
		{
			Vector3 destination = path[i];
			if(ObstacleController.get != null)
				ObstacleController.get.GetSafeTargetPosition(agent, 0f, ref destination);
			distance += (destination - previousPosition).magnitude;
			previousPosition = destination;
		}
		
		// A move no longer than one frame's step does not start a walk cycle.
		if(distance > distancePerStep)
		{
			agent.AddAction(new AnimationAction(GetAnimationName(agent), true, false, true, 0.2f), true);
		}
		
		if(ObstacleController.get != null)
			ObstacleController.get.MakeObstacleDynamic(agent, true);
	}
	
	public override void Execute(Agent agent)
	{
		base.Execute(agent);
		
		MoveAgent(agent, Time.deltaTime * GetSpeed(agent));
	}
	
	public override void Done(Agent agent)
	{
		base.Done(agent);
		
		agent.AddAction(new AnimationAction("Idle", true, false, true, 0.2f), this);
		
		if(agent.puppet != null && agent.puppet.gameObject.layer == Globals.PlayerLayer && sound != null)
		{
			sound.SetVolume(0f);
		}
		
		pathIndex = 0;
		agent.moveVector = Vector2.zero;
		
		if(ObstacleController.get != null)
			ObstacleController.get.MakeObstacleDynamic(agent, false);
	}
	
	private void MoveAgent(Agent agent, float distance)
	{
		// Targets the current waypoint, which obstacle avoidance may shift for this step's
		// distance.
		Vector3 finalDestination = path[pathIndex];
		ObstacleController.Avoidance avoid = ObstacleController.Avoidance.NONE;
		if(ObstacleController.get != null) {
			avoid = ObstacleController.get.GetSafeTargetPosition(agent, distance, ref finalDestination);
		}
		
		Vector3 dif = finalDestination - agent.position;
		float dist = dif.magnitude;
		
		// If the target is reached with distance to spare, the rest is spent toward the next
		// target. For example, with 0.06 to travel and 0.02 left to the waypoint, the agent snaps
		// to the waypoint and the call recurses with 0.04. An AVOID result recurses on the same
		// index, the last waypoint ends the action, and any other waypoint advances the index.
		if(dist < distance)
		{
			agent.position = finalDestination;
			if(avoid == ObstacleController.Avoidance.AVOID) {
				MoveAgent(agent, distance - dif.magnitude);
			} else if(pathIndex == path.Count - 1) {
				isDone = true;
			} else {
				pathIndex++;
				MoveAgent(agent, distance - dif.magnitude);
			}
		} else if(dist > 0) {
			agent.moveVector = (dif / dist) * distance;
			agent.position += agent.moveVector;
			agent.LookAt(finalDestination);
		}
	}
	
	public override string ToString ()
	{
		return string.Format("MoveAction: target {0}, movementType {1}, ignorePathfinding {2}, customSpeed {3}, customAnimation {4}", target, movementType, ignorePathfinding, customSpeed, customAnimation);
	}
	
	private float GetSpeed(Agent agent)
	{
		// CUSTOM uses customSpeed; every other type reads the template's speed table by movement
		// type.
		return movementType != MovementType.CUSTOM ? agent.template.movement.speed[movementType] : customSpeed;
	}
	
	private string GetAnimationName(Agent agent)
	{
		switch(movementType)
		{
			case MovementType.NORMAL:
			case MovementType.FAST:
				return agent.template.movement.animation[movementType];
			case MovementType.CUSTOM:
				return customAnimation;
			default:
				Debug.LogError(string.Format("MovementType {0} not handled", movementType));
				// An unhandled type logs an error and falls back to the NORMAL animation.
				return agent.template.movement.animation[MovementType.NORMAL];
		}
	}

	private NavPath CalculatePath(Vector3 currentPosition, Agent agent)
	{
		NavPath calculatedPath;
		// Pathfinding is skipped when it is ignored or when no PathFinder exists. In that case the
		// path runs directly from the current position to the target.
		bool doPathFinding = !ignorePathfinding && PathFinder.get != null;
		
		if(doPathFinding)
		{
			calculatedPath = PathFinder.get.GetMesh(agent.scene).FindPath(currentPosition, target, agent.template.costFactors);
		} else {
			calculatedPath = new NavPath(currentPosition, target, true);
		}
		pathIndex = 0;
		
		return calculatedPath;
	}
	
	private void PlaySound(Transform puppet)
	{
		if(puppet != null)
		{
			if(puppet.gameObject.layer == Globals.PlayerLayer) {
				string soundName;
				
				switch(movementType) {
					case MovementType.NORMAL:
						soundName = "MoveNormal";
						break;
					case MovementType.FAST:
						soundName = "MoveNormal";
						break;
					default:
						soundName = "";
						Debug.Log("No walk sound for movement type " + movementType);
						break;
				}
				
				if(sound == null || sound.gameObject == null) {
					sound = new SoundClip();
					sound.Init(puppet.gameObject);
					sound.ToggleLoop(true);
					sound.Play(soundName);
				} else if(soundName != sound.clipName) {
					sound.Play(soundName);
				} else {
					sound.TogglePlay(true);
				}
				
				sound.SetVolume(1);
			}
		}
	}

	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable newData = new Hashtable();	
			
			newData["started"] = started;
			
			newData["target"] = target;
			newData["movementType"] = movementType;
			newData["ignorePathfinding"] = ignorePathfinding;
			newData["customSpeed"] = customSpeed;
			newData["customAnimation"] = customAnimation;
			
			// Only a flag saying whether a path exists goes in the table. The path's own data is
			// passed to Storage.Save, and on load a fresh NavPath is filled by Storage.Load.
			newData["path"] = path != null;
			if(path != null)
			{
				Storage.Save(path);
			}
			newData["pathIndex"] = pathIndex;
			
			return newData;
		} set {
			started = (bool)value["started"];
			
			target = (Vector3)value["target"];
			movementType = (MovementType)value["movementType"];
			ignorePathfinding = (bool)value["ignorePathfinding"];
			customSpeed = (float)value["customSpeed"];
			customAnimation = (string)value["customAnimation"];
			
			if((bool)value["path"])
			{
				path = new NavPath(Vector3.zero, Vector3.zero);
				Storage.Load(path);
			} else {
				path = null;
			}
			pathIndex = (int)value["pathIndex"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable newData = new Hashtable();
			newData["started"] = false;
			
			newData["target"] = Vector3.zero;
			newData["movementType"] = MovementType.NORMAL;
			newData["ignorePathfinding"] = false;
			newData["customSpeed"] = 0f;
			newData["customAnimation"] = "";
			
			newData["path"] = false;
			newData["pathIndex"] = 0;
			
			return newData;
		}
	}
}
