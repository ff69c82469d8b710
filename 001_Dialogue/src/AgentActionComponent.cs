/*
 * Base for timeline components that each build an AgentAction, which ChangeState queues through
 * GetAction.
 */
using UnityEngine;

public abstract class AgentActionComponent : TimelineComponent
{
    protected float lastExecutionTime;

    public Agent agent
    {
        get
        {
            // Outside the editor this logs a warning and returns null.
            if (Application.isEditor)
            {
                return this.GetComponent(typeof(Agent)) as Agent;
            }
            Debug.LogWarning("This property should only be use in EditMode");
            return null;
        }
    }

    public override float GetExecutionTime(ref Vector3 position)
    {
        CheckForErrors(false);
        return lastExecutionTime;
    }

    public abstract AgentAction GetAction();
}
