using System;
using System.Collections;
using UnityEngine;

public abstract class AgentAction : IStorable
{
    /// <summary>
    /// Has the action performed its first-call-only clean-up?
    /// </summary>
    protected bool started = false;
    public bool isStarted
    {
        get { return started; }
    }

    /// <summary>
    /// Is the action done?
    /// </summary>
    private bool done = false;
    /// <summary>
    /// Is the action done? 
    /// </summary>
    /// <seealso cref="Timeline.Signal"/>
    public bool isDone { get { return done; } set { done = value; } }

    private int lastFrameExecuted = -1;

    /// <summary>
    /// Has the action done something in the current frame?
    /// </summary>
    public bool hasExecuted
    {
        get { return Time.frameCount == lastFrameExecuted; }
        set { lastFrameExecuted = (value) ? Time.frameCount : -1; }
    }

    /// <summary>
    /// A human-readable description of what the action is doing
    /// </summary>
    /// <returns>The action name.</returns>
    public abstract override string ToString();

    #region Core Action methods
    /// <summary>
    /// Initializes the action, including any first-time-only jobs.  Sets isStarted to true.
    /// </summary>
    public virtual void Init(Agent agent)
    {
        this.started = true;
    }

	/// <summary>
	/// Executes the action and sets hasExecuted to true.
	/// </summary>
	public virtual void Execute(Agent agent)
    {
        if (!started)
        {
            Init(agent);
        }
        hasExecuted = true;
    }

	/// <summary>
	/// Cleans up the action at its end
	/// </summary>
	public virtual void Done(Agent agent)
    {
    }
    #endregion Core Action methods

    #region IStorable Members

    public virtual string storageID
    {
        get { return this.GetType().ToString(); }
    }

    public virtual Hashtable storageData
    {
        get
        {
            Hashtable storage = new Hashtable();

            storage["started"] = this.started;
            storage["type"] = this.GetType().ToString();

            return storage;
        }
        set
        {
            this.started = (bool)value["started"];
        }
    }

    public virtual Hashtable storageDataDefaults
    {
        get
        {
            Hashtable storage = new Hashtable();

            storage["started"] = false;
            storage["type"] = this.GetType().ToString();

            return storage;
        }
    }
    #endregion
}
