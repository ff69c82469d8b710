/*
 * Agent is a Timeline component that keeps an agent's logical state: template, scene, flat
 * position, rotation, visible props, current animation and a queue of AgentActions. It mirrors
 * that state onto a puppet GameObject spawned from the template, but only when the agent is
 * visible and its scene is the loaded level. Position is stored with y at 0, and the ground height
 * is looked up from the scene's height mesh whenever the puppet is placed. ChangeState fills the
 * action queue from a timeline state, and Execute runs the front of that queue. The agent joins
 * GameController in Start or OnEnable and leaves in OnDisable, while IStorable flattens its state
 * into a Hashtable and saves queued actions under their own storage subdirectory.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Agents/Agent ^%a")]
public partial class Agent : Timeline, IStorable
{
    /// <summary>
    /// Holds the animation being played so it can be resumed on a respawned puppet and saved; the
    /// two float properties are kept as absolute timestamps so they count up or down by themselves.
    /// </summary>
    private struct AnimationInfo
    {
        public string animationName;
        public bool loop;
        /// <summary>
        /// Stored as a start timestamp: setting 2 at Time.time 10 makes startTime 8, and reading at
        /// Time.time 11 returns 3.
        /// </summary>
        public float runningTime
        {
            get { return Time.time - startTime;}
            set { startTime = Time.time - value; }
        }
        /// <summary>
        /// Name of a container to play once switchTime runs out; Update checks it every frame.
        /// </summary>
        public string container;
        /// <summary>
        /// Stored as an end timestamp: setting 5 at Time.time 10 makes endTime 15, so the value
        /// reads 0 or less from Time.time 15 on.
        /// </summary>
        public float switchTime
        {
            get { return endTime - Time.time; }
            set { endTime = Time.time + value; }
        }
        public float startTime, endTime;
        
        public AnimationInfo(string animationName, bool loop) :
            this(animationName, loop, 0f)
        { }

        public AnimationInfo(string animationName, bool loop, float runningTime) :
            this(animationName, loop, runningTime, "", 0f)
        { }

        public AnimationInfo(string animationName, bool loop, string container, float switchTime) :
            this(animationName, loop, 0f, container, switchTime)
        { }

        /// <summary>
        /// Both timestamp fields are zeroed first because a struct constructor must assign every
        /// field before it may call its own property setters.
        /// </summary>
        public AnimationInfo(string animationName, bool loop, float runningTime, string container, float switchTime)
        {
            this.animationName = animationName;
            this.loop = loop;
            this.startTime = 0f;
            this.endTime = 0f;
            this.runningTime = runningTime;
            this.container = container;
            this.switchTime = switchTime;
        }
    }

    public TemplateID _templateID;
    /// <summary>
    /// In play mode, changing the template also refreshes the cached template and respawns an
    /// existing puppet from it; in edit mode only the field changes.
    /// </summary>
    public virtual TemplateID templateID
    {
        get { return _templateID; }
        set
        {
            _templateID = value;
            if (Application.isPlaying)
            {
                this.cachedTemplate = TemplateController.get.GetTemplate(templateID);
                if (this.puppet)
                {
                    SpawnPuppet();
                }
            }
        }
    }
    public Scene scene;
    public Vector3 scale = Vector3.one;
    public string defaultAnimation;
    /// <summary>
    /// Turning speed of the puppet in degrees per second, used by UpdatePuppet.
    /// </summary>
    protected float rotationSpeed = 360f;

    protected Transform _puppet;
    public Transform puppet
    {
        get { return _puppet; }
        private set { _puppet = value; }
    }

    Collider collider;
    protected Collider _puppetCollider;
    public Collider puppetCollider { get { return _puppetCollider; } }

    protected Vector3 _moveVector;
    public Vector3 moveVector
    {
        get { return _moveVector; }
        set { _moveVector = value; }
    }

    protected List<string> visibleProps = new List<string>();
    protected bool _visible;
    /// <summary>
    /// Setting true spawns a puppet only if none exists and the scene is loaded; setting false
    /// destroys the current puppet object. SpawnPuppet also requires this flag, so no puppet is
    /// built while it is false.
    /// </summary>
    public bool visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            if (value)
            {
                if (!this.puppet && this.inScene)
                {
                    SpawnPuppet();
                }
            }
            else if (this.puppet)
            {
                GameObject.Destroy(puppet.gameObject);
            }
        }
    }


    protected AgentTemplate cachedTemplate;
    public AgentTemplate template
    {
        // During play the template is read in Start and on templateID changes; in the editor it is
        // looked up on every access so edits show at once.
        get { return Application.isPlaying ? cachedTemplate : TemplateController.get.GetTemplate(templateID); }
    }


    protected Bounds cachedOriginalBounds;
    public Bounds originalBounds
    {
        // In the editor the bounds come from the template model, or an empty box at the origin
        // when there is no model; during play the value cached in Start is returned.
        get
        {

            if (!Application.isPlaying)
            {
                return (template.model != null) ? Utilities.GetMeshBounds(template.model.gameObject) :
                    new Bounds(Vector3.zero, Vector3.zero);
            }
            return cachedOriginalBounds;
        }
    }

    protected bool levelJustLoaded;
    bool registered;

    public virtual bool inScene
    {
        // Matches by the enum value's name, so a scene value named Forest counts as loaded only
        // when the loaded level is also named Forest.
        get
        {
            return scene.ToString() == Application.loadedLevelName;
        }
    }

    /// <summary>
    /// Registration repeats OnEnable's because Unity calls OnEnable before Start, when
    /// GameController may not exist yet; the registered flag keeps the handler and list entry from
    /// being added twice.
    /// </summary>
    protected virtual void Start()
    {
        this.cachedTemplate = TemplateController.get.GetTemplate(templateID);
        if (templateID != TemplateID.None)
        {
            // Cached here, as we cannot get this in OnDrawGizmos
            cachedOriginalBounds = Utilities.GetMeshBounds(template.model.gameObject);
        }
        
        // Props are chosen once at start; SpawnPuppet later turns each of these on.
        visibleProps = template.GetRandomProps();
        if (GameController.exist && !registered)
        {
            GameController.get.signalEvent  += Signal;
            GameController.get.agents.Add(this);
            registered = true;
        }

        // Sets the default animation
        PlayDefaultAnimation();
        // Make sure that the agent gets init on the first frame
        OnLevelWasLoaded(Application.loadedLevel);
    }

    /// <summary>
    /// Only raises a flag; the puppet is spawned on the next Update through LateOnLevelWasLoaded.
    /// </summary>
    protected virtual void OnLevelWasLoaded(int level)
    {
        levelJustLoaded = true;
    }

    protected virtual void LateOnLevelWasLoaded()
    {
        if (this.inScene)
        {
            SpawnPuppet();
        }
    }

    protected virtual void Update()
    {
        if (levelJustLoaded)
        {
            LateOnLevelWasLoaded();
            levelJustLoaded = false;
        }
        // Once a pending container's switch time has run out, that container is played through
        // PlayContainer.
        if (animationInfo.container != "" && animationInfo.switchTime <= 0f)
        {
            PlayContainer(animationInfo.container);
        }
    }

    /// <summary>
    /// Prefers a container of that name over a single animation; when the template has neither,
    /// nothing plays.
    /// </summary>
    public void PlayDefaultAnimation()
    {
        if (template.HasContainer(defaultAnimation))
        {
            PlayContainer(defaultAnimation);
        }
        else if (template.HasAnimation(defaultAnimation))
        {
            BlendAnimation(defaultAnimation);
        }
    }

    protected virtual void OnEnable()
    {
        if (GameController.exist && !registered)
        {
            GameController.get.signalEvent += Signal;
            GameController.get.agents.Add(this);
            registered = true;
        }
    }

    protected virtual void OnDisable()
    {
        // Unlike registration, removal does not check the flag, so a disabled agent always leaves
        // the signal event and agent list when GameController exists.
        if (GameController.exist)
        {
            GameController.get.signalEvent -= Signal;
            GameController.get.agents.Remove(this);
            registered = false;
        }
    }

    #region Puppet stuff
    /// <summary>
    /// Always removes the current puppet first, so calling this again rebuilds the puppet from the
    /// current template, props and animation.
    /// </summary>
    public virtual void SpawnPuppet()
    {
        if (this.puppet)
        {
            GameObject.Destroy(this.puppet.gameObject);
        }
        if (this.template && visible)
        {
            puppet = this.template.Spawn();
            // An agent named A1 with a spawned object named Model gives "[A1] (Model)".
            puppet.name = "[" + this.name + "] (" + puppet.name + ")";
            puppet.localScale = scale;

            // Add generic Puppet script
            (this.puppet.gameObject.AddComponent(typeof(Puppet)) as Puppet).agent = this;

            // Obstacles are registered only when an ObstacleController exists and the template has
            // a shape other than NONE.
            if (ObstacleController.get != null && template.obstacleShape != Obstacle.Shape.NONE)
            {
                ObstacleController.get.AddObstacle(this, puppet.gameObject, this.template.obstacleShape);
            }

            Utilities.SetLayerRecursively(puppet, Globals.AgentLayer);

            // Re-applies the stored prop list, which is what lets props survive a respawn.
            foreach (string prop in visibleProps)
            {
                SetPropVisibility(prop, true);
            }

            // Kinematic so physics never moves the puppet; its placement comes only from
            // UpdatePuppet.
            Rigidbody rigidbody = puppet.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
            rigidbody.isKinematic = true;

            _puppetCollider = this.puppet.gameObject.GetComponentInChildren(typeof(Collider)) as Collider;
            // The animation controller is cached here, so animationController stays null until a
            // puppet has been spawned.
            cachedAnimationController = this.puppet.gameObject.GetComponentInChildren(typeof(AnimationController)) as AnimationController;

            AnimateSpawnedPuppet();
        }
    }

    /// <summary>
    /// Restarts the stored animation at its elapsed time so a respawned puppet continues where the
    /// old one was, then marks position and rotation dirty and applies them at once.
    /// </summary>
    protected void AnimateSpawnedPuppet()
    {
        if (animationController != null)
        {
            if (template.HasAnimation(animationInfo.animationName))
            {
                animationController.PlayAt(animationInfo.animationName, animationInfo.loop, animationInfo.runningTime);
            }
        }
        positionChanged = true;
        rotationChanged = true;
        UpdatePuppet();
    }
    #endregion

    #region Position, rotation and report methods
    protected Vector3 _position;
    protected bool positionChanged;
    /// <summary>
    /// Writes force y to 0, so (3, 2, 5) is stored as (3, 0, 5); ground height is added only in
    /// realPosition and UpdatePuppet.
    /// </summary>
    public virtual Vector3 position
    {
        get { return _position; }
        set
        {
            _position = value;
            _position.y = 0.0f;
            positionChanged = true;
        }
    }
    public Vector3 realPosition
    {
        get
        {
            Vector3 pos = position;
            pos.y = height;
            return pos;
        }
    }

    protected Quaternion _rotation;
    protected bool rotationChanged;
    public Quaternion rotation
    {
        get { return _rotation; }
        set
        {
            _rotation = value;
            rotationChanged = true;
        }
    }

    protected HeightNode lastNode;
    /// <summary>
    /// Returns 0 when the scene has no height mesh. A full node lookup happens when no node is
    /// cached, when the position is outside the cached node, or when IsPointInsideNeighbor returns
    /// false; that call may replace lastNode through its ref argument.
    /// </summary>
    public float height
    {
        get
        {
            float height = 0f;

            if (HeightFinder.get.HasMesh(this.scene))
            {
                if (lastNode == null || !lastNode.IsPointInside(position)
                    || !lastNode.IsPointInsideNeighbor(position, ref lastNode))
                {
                    lastNode = HeightFinder.get.GetMesh(scene).GetNodeFromPosition(position);
                }
                
                height = lastNode.GetHeight(position);
            }
            return height;
        }
    }
    #endregion Position, rotation and report methods

    public void LookAt(GameObject go)
    {
        LookAt(go.transform.position, true);
    }
    public void LookAt(Transform t)
    {
        LookAt(t.position, true);
    }
    public void LookAt(Vector3 point)
    {
        LookAt(point, true);
    }
    /// <summary>
    /// Skipped when the point equals the position, since a zero look direction has no rotation.
    /// With force2D the height difference is dropped so the agent turns only about the vertical
    /// axis.
    /// </summary>
    public void LookAt(Vector3 point, bool force2D)
    {
        if (point != this.position)
        {
            Vector3 relativePos = point - position;
            relativePos.y = force2D ? 0 : relativePos.y;
            this.rotation = Quaternion.LookRotation(relativePos, Vector3.up);
        }
    }

    #region Misc puppet methods
    /// <summary>
    /// Keeps visibleProps free of duplicates so respawns and storage see each prop once, and
    /// switches the puppet child with the prop's name only if a puppet exists. Names the template
    /// lacks only log a warning and change nothing.
    /// </summary>
    public void SetPropVisibility(string propName, bool visible)
    {
        if (template.HasProp(propName))
        {
            if (visible)
            {
                if (!visibleProps.Contains(propName))
                {
                    visibleProps.Add(propName);
                }
            }
            else
            {
                if (visibleProps.Contains(propName))
                {
                    visibleProps.Remove(propName);
                }
            }

            if (this.puppet)
            {
                Transform t = Utilities.FindTransformByName(this.puppet, propName);
                if (t)
                {
                    t.gameObject.SetActiveRecursively(visible);
                }
                else
                {
                    Debug.LogError(string.Format("The puppet {0} didn't have a transform named {1}, this shouldn't happen", this.puppet.name, propName));
                }
            }
        }
        else
        {
            Debug.LogWarning(string.Format("{0} didn't have a prop named {1}", this.name, propName));
        }
    }

    /// <summary>
    /// Position is applied once per change with the ground height added. Rotation turns at most
    /// rotationSpeed degrees per second: at 360 and a 0.02 s frame that is 7.2 degrees, and
    /// rotationChanged stays true until the target is reached, so a 90 degree turn takes about 0.25
    /// s of calls.
    /// </summary>
    public void UpdatePuppet()
    {
        if (this.puppet)
        {
            if (positionChanged)
            {
                positionChanged = false;
                Vector3 transformPosition = position;
                transformPosition.y = this.height;
                puppet.position = transformPosition;
            }
            if (rotationChanged)
            {
                bool reachedRotation;
                puppet.rotation = Utilities.RotateTowards(puppet.rotation, rotation, Mathf.Deg2Rad * rotationSpeed * Time.deltaTime, out reachedRotation);
                rotationChanged = !reachedRotation;
            }
        }
    }
    #endregion Misc puppet methods

    /// <summary>
    /// Static, so the menu toggle switches outlines for every agent at once.
    /// </summary>
    static bool drawObstacleOutline = false;

    [ContextMenu("Draw Obstacle Outlines (Toggle)")]
    void ToggleDrawObstacleOutline()
    {
        drawObstacleOutline = !drawObstacleOutline;
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        // The component's own transform is held at the origin with identity rotation and unit
        // scale; the agent's placement lives in position and rotation instead.
        base.transform.position = Vector3.zero;
        base.transform.rotation = Quaternion.identity;
        base.transform.localScale = Vector3.one;

        //DEBUG obstacle outline
        if (drawObstacleOutline)
        {
            float agentRadius = ObstacleController.get.agentSizeRadius;
            Vector3 obstacleSize = this.template.obstacleSize;
            // The footprint is widened by the agent radius in x and z only: obstacle size (2, 1,
            // 2) with radius 0.5 gives (2.5, 1, 2.5), drawn with its center 0.5 above pos.
            Vector3 workingSize = new Vector3(obstacleSize.x + agentRadius, obstacleSize.y, obstacleSize.z + agentRadius);
            Vector3 pos = Vector3.zero;
            float rotation = 0;
            // Placement comes from the TimelineInitComponent, whose rotation is in radians;
            // without one the outline sits at the origin unrotated.
            TimelineInitComponent timelineInit = this.gameObject.GetComponent(typeof(TimelineInitComponent)) as TimelineInitComponent;
            if (timelineInit != null)
            {
                pos = timelineInit.position;
                rotation = timelineInit.rotation;
            }

            Vector3 center = pos + Vector3.up * (workingSize.y/2);
            Color color = Color.cyan;
            GizmoUtilities.DrawWireCube(center, workingSize, color, Quaternion.AngleAxis(rotation * Mathf.Rad2Deg, Vector3.up));
        }
    }

    /// <summary>
    /// Draws nothing without a scene. With a template, the largest mesh is drawn at ground height
    /// inside a translucent magenta box; a black wire box marks a forced position and a magenta
    /// line marks a forced facing. Without a template the base preview is drawn. rotation is in
    /// radians about the vertical axis.
    /// </summary>
    public override void DrawPreview(Vector3 position, float rotation, bool forcePosition, bool forceRotation)
    {
        if (this.scene != Scene.None)
        {
            if (templateID != TemplateID.None)
            {
                Mesh mesh = Utilities.GetLargestMesh(template.model.gameObject);
                if (mesh != null)
                {
                    position.y = HeightFinder.get.GetMesh(this.scene).GetNodeFromPosition(position).GetHeight(position);

                    Graphics.DrawMeshNow(mesh, position, Quaternion.AngleAxis(Mathf.Rad2Deg * rotation, Vector3.up));

                    //DRAW OBSTACLE
                    GizmoUtilities.DrawCube(position + new Vector3(0, mesh.bounds.size.y / 2, 0), mesh.bounds.size, Color.magenta, .3f, Quaternion.FromToRotation(Vector3.forward, Utilities.RadToVector3(rotation)));

                    if (forcePosition)
                        GizmoUtilities.DrawWireCube(position + new Vector3(0, mesh.bounds.size.y / 2, 0), mesh.bounds.size, Color.black, .8f, Quaternion.FromToRotation(Vector3.forward, Utilities.RadToVector3(rotation)));
                }

                if (forceRotation)
                    GizmoUtilities.DrawLine(position, position + Utilities.RadToVector3(rotation), Color.magenta);
                
            }
            else
            {
                base.DrawPreview(position, rotation, forcePosition, forceRotation);
            }
        }
    }

    /// <summary>
    /// Transform position into world space
    /// </summary>
    public Vector3 TransformPoint(Vector3 point)
    {
        // Uses the logical position, rotation and scale rather than the puppet transform, and
        // position has y at 0, so ground height is not included.
        return Matrix4x4.TRS(position, rotation, scale).MultiplyPoint3x4(point);
    }

    /// <summary>
    /// Transform direction into world space
    /// </summary>
    public Vector3 TransformDirection(Vector3 vector)
    {
        return Matrix4x4.TRS(position, rotation, scale).MultiplyVector(vector);
    }

    [ContextMenu("Convert To Normal Agent")]
    protected void ConvertToNormalAgent()
    {
        this.ConvertComponent<Agent>();
    }

    [ContextMenu("Convert To Cutscene Agent")]
    protected void ConvertToCutsceneAgent()
    {
        this.ConvertComponent<CutsceneAgent>();
    }

    [ContextMenu("Convert To Conversation Agent")]
    protected void ConvertToCoversationAgent()
    {
        this.ConvertComponent<ConversationAgent>();
    }

    #region exec and actions
    /// <summary>
    /// Logs name, template, scene, the current animation and each queued action's ToString.
    /// </summary>
    [ContextMenu("PrintDebug")]
    protected void PrintDebug()
    {
        string s = "";
        s += string.Format("Name: {0}, TemplateID: {1}, Scene: {2}\n", this.gameObject.name, this.templateID, this.scene);
        s += string.Format("AnimationInfo: Animation: {0}, Container: {1}, Loop: {2}, runningTime: {3}", this.animationInfo.animationName, this.animationInfo.container, this.animationInfo.loop, this.animationInfo.runningTime);
        s += "\nAction queue:\n";
        foreach (AgentAction a in actionQueue)
        {
            s += a + "\n";
        }
        Debug.Log(s);
    }

    /// <summary>
    /// The front entry is the current action; Execute works from index 0 and PopAction removes
    /// entries.
    /// </summary>
    protected List<AgentAction> actionQueue = new List<AgentAction>();
    private AnimationInfo animationInfo;
    private AnimationController cachedAnimationController;

    /// <summary>
    /// Executes the currently active action
    /// </summary>
    public virtual bool Execute()
    {
        // Runs the front action once this frame; each action that finishes is popped and the next
        // one runs in the same call. The loop ends on an action already marked hasExecuted this
        // frame, so it relies on each action's Execute setting that flag. With A that finishes and
        // B that does not, A runs and is popped, B runs, and the next pass stops on B; the result
        // is true if anything ran.
        bool hasExecuted = false;
        // Remove actions until we run out of work to do or we find something that isn't done
        while (actionQueue.Count > 0)
        {
            AgentAction action = actionQueue[0];
            if (!action.hasExecuted)
            {
                action.Execute(this);
                hasExecuted = true;

                if (action.isDone)
                {
                    PopAction(action);
                }
            }
            else
            {
                break;
            }
        }
        return hasExecuted;
    }

    public void AddAction(AgentAction action)
    {
        AddAction(action, false);
    }

    /// <summary>
    /// Adds an action to the queue of actions
    /// </summary>
    public void AddAction(AgentAction action, bool front)
    {
        // Inserting at the front puts the new action ahead of the current one without calling Done
        // on it, so the displaced action resumes later.
        if (front)
        {
            actionQueue.Insert(0, action);
        }
        else
        {
            actionQueue.Add(action);
        }
    }

    public void AddAction(AgentAction action, AgentAction behind)
    {
        // Places the action right after behind; if behind is not queued, the error is logged and
        // the action is dropped.
        if (actionQueue.Contains(behind))
        {
            int i = actionQueue.IndexOf(behind);
            actionQueue.Insert(i + 1, action);
        }
        else
        {
            Debug.LogError(string.Format("Action ({0}) not found in queue in Agent: {1}", behind, this.gameObject.name), this);
        }
    }

    /// <summary>
    /// Removes an action from the action queue and performs beforehand clean-up
    /// </summary>
    protected void PopAction(AgentAction action)
    {
        if (actionQueue.Contains(action))
        {
            // Done runs only for started actions, so an action removed before its first Execute
            // gets no clean-up.
            if (action.isStarted)
            {
                action.Done(this);
            }
            actionQueue.Remove(action);
        }
        else
        {
            Debug.LogError(string.Format("Action ({0}) not found in queue in Agent: {1}", action, this.gameObject.name), this);
        }
    }

    protected override void ChangeState(string state)
    {
        // Replaces the whole queue: it clears it, applies the state's first entry as a
        // TimelineInitComponent, then queues actions from the remaining entries in order.
        if (HasState(state))
        {
            ClearQueue();
            TimelineInitComponent timelineInitComponent = GetState(state).actions[0] as TimelineInitComponent;
            if (timelineInitComponent.forcePosition)
            {
                position = timelineInitComponent.position;
            }
            if (timelineInitComponent.forceRotation)
            {
                // The stored rotation is an angle in radians, turned into a direction and applied
                // through LookAt, which ignores height.
                LookAt(position + Utilities.RadToVector3(timelineInitComponent.rotation));
            }

            for (int i = 1; i < GetState(state).actions.Length; i++)
            {
                // A failing entry, such as one that is not an AgentActionComponent, is logged and
                // skipped so the remaining actions are still queued.
                try
                {
                    AddAction(((AgentActionComponent)GetState(state).actions[i]).GetAction());
                }
                catch (Exception e)
                {
                    Debug.LogError(e, this);
                }
            }
        }
        else
        {
            Debug.LogError(string.Format("State {0} not found in agent {1}", state, this.name), this);
        }
    }

    public void ClearQueue()
    {
        // Pops from the front until empty, so every started action gets its Done call.
        while (actionQueue.Count > 0)
        {
            PopAction(actionQueue[0]);
        }
    }
    #endregion
    #region extra animation
    protected AnimationController animationController { get { return cachedAnimationController; } }

    public void PlayAnimation(string animationName)
    {
        PlayAnimation(animationName, true);
    }

    public void BlendAnimation(string animationName)
    {
        // Uses a blend time of 1.0 and passes true as the last argument.
        BlendAnimation(animationName, 1.0f, true);
    }

    public void BlendAnimation(string animationName, float blendTime)
    {
        BlendAnimation(animationName, blendTime, true);
    }
    #endregion extra animation

    public virtual void Speak(string text)
    {
        // Does nothing until a puppet with an AnimationController has been spawned.
        if (animationController)
        {
            animationController.Speak(text);
        }
    }

    #region IStorable Members

    public string storageID
    {
        // The object name doubles as the storage key, so two agents with the same name share one
        // key.
        get { return this.name; }
    }

    public virtual Hashtable storageData
    {
        get
        {
            // Lists are flattened into a count plus indexed keys: two props give
            // visibleProps.Count 2, visibleProps[0] and visibleProps[1]. runningTime and
            // switchTime are read as relative values, so they become fresh timestamps against
            // Time.time when loaded.
            Hashtable storage = new Hashtable();

            storage["name"] = this.name;
            storage["tag"] = this.tag;
            storage["layer"] = this.gameObject.layer;
            storage["templateID"] = this.templateID;
            storage["scene"] = this.scene;

            storage["visibleProps.Count"] = this.visibleProps.Count;
            for (int i = 0; i < visibleProps.Count; i++)
            {
                storage["visibleProps[" + i + "]"] = this.visibleProps[i];
            }

            storage["_position"] = this._position;
            storage["positionChanged"] = this.positionChanged;
            storage["_rotation"] = this._rotation;
            storage["rotationChanged"] = this.rotationChanged;

            storage["animationInfo.animationName"] = this.animationInfo.animationName;
            storage["animationInfo.loop"] = this.animationInfo.loop;
            storage["animationInfo.runningTime"] = this.animationInfo.runningTime;
            storage["animationInfo.container"] = this.animationInfo.container;
            storage["animationInfo.switchTime"] = this.animationInfo.switchTime;


            storage["actionQueue.Count"] = this.actionQueue.Count;
            // Each queued action is saved in its own subdirectory, such as actionQueue/0, with its
            // type name kept for rebuilding; the directory is restored afterwards so later saves
            // use the agent's own location.
            string temp = Storage.directory;
            for (int i = 0; i < actionQueue.Count; i++)
            {
                Storage.directory = temp + "actionQueue/" + i;
                Storage.Save(this.actionQueue[i]);
                storage["actionQueue[" + i + "].type"] = this.actionQueue[i].GetType().ToString();
            }
            Storage.directory = temp;

            return storage;
        }
        set
        {
            // Clearing first lets started actions run Done before the queue is rebuilt from
            // storage.
            ClearQueue();

            this.name = (string)value["name"];
            this.tag = (string)value["tag"];
            this.gameObject.layer = (int)value["layer"];
            this.scene = (Scene)value["scene"];

            this.visibleProps = new List<string>();
            int count = (int)value["visibleProps.Count"];
            for (int i = 0; i < count; i++)
            {
                this.visibleProps.Add((string)value["visibleProps[" + i + "]"]);
            }

            this._position = (Vector3)value["_position"];
            this.positionChanged = (bool)value["positionChanged"];
            this._rotation = (Quaternion)value["_rotation"];
            this.rotationChanged = (bool)value["rotationChanged"];

            this.animationInfo = new AnimationInfo((string)value["animationInfo.animationName"], (bool)value["animationInfo.loop"],
                (float)value["animationInfo.runningTime"], (string)value["animationInfo.container"], (float)value["animationInfo.switchTime"]);

            // Set after the values above, as it respawns an existing puppet with them
            this.templateID = (TemplateID)value["templateID"];

            count = (int)value["actionQueue.Count"];
            string temp = Storage.directory;
            for (int i = 0; i < count; i++)
            {
                Storage.directory = temp + "actionQueue/" + i;
                // Each action is rebuilt from its stored type name through a parameterless
                // constructor, then loaded from the same subdirectory it was saved under.
                AgentAction action = Activator.CreateInstance(Type.GetType((string)value["actionQueue[" + i + "].type"])) as AgentAction;
                Storage.Load(action);
                this.actionQueue.Add(action);
            }
            Storage.directory = temp;
        }
    }

    /// <summary>
    /// Covers every fixed key except name; indexed prop and action keys need no defaults because
    /// their counts default to 0.
    /// </summary>
    public virtual Hashtable storageDataDefaults
    {
        get
        {
            Hashtable storage = new Hashtable();

            storage["tag"] = "";
            storage["layer"] = 0;
            storage["templateID"] = TemplateID.None;
            storage["scene"] = Scene.None;

            storage["visibleProps.Count"] = 0;

            storage["_position"] = new Vector3();
            storage["positionChanged"] = false;
            storage["_rotation"] = Quaternion.identity;
            storage["rotationChanged"] = false;

            storage["animationInfo.animationName"] = "Idle";
            storage["animationInfo.loop"] = true;
            storage["animationInfo.runningTime"] = 0f;
            storage["animationInfo.container"] = "";
            storage["animationInfo.switchTime"] = 0f;

            storage["actionQueue.Count"] = 0;

            return storage;
        }
    }
    #endregion
}
