using UnityEngine;

public partial class Agent
{
    /// <summary>
    /// Replaces this agent component with an agent component of type T carrying the same settings and states
    /// </summary>
    protected void ConvertComponent<T>() where T : Agent
    {
        T agent = this.gameObject.AddComponent(typeof(T)) as T;

        agent.states = this.states;
        agent._templateID = this._templateID;
        agent.scene = this.scene;
        agent.scale = this.scale;
        agent.defaultAnimation = this.defaultAnimation;

        DestroyImmediate(this);
    }
}
