/*
 * Keeps a prop object pinned to a named locator under an agent's animated model. Init finds the
 * locator and hides every child renderer when visible is false. LateUpdate then copies the
 * locator's position and rotation each frame, after animation has moved it, and ChangeLocator
 * re-attaches the prop to another locator.
 */
using UnityEngine;

[AddComponentMenu("Agents/Agent Prop")]
public class AgentProp : MonoBehaviour
{
    public string locator = "R_Hand_Loc";
    public bool visible = false;

    Transform attachmentPoint;

    Transform _cachedTransform;
    public Transform cachedTransform
    {
        get
        {
            if (!_cachedTransform)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    public void Init(Component agent)
    {
        Attach(agent);

        if (!visible)
        {
            foreach (Renderer childRenderer in GetComponentsInChildren(typeof(Renderer)))
            {
                childRenderer.enabled = false;
            }
        }
    }

    void Attach(Component agent)
    {
        // Transform.Find looks under the AnimationController's transform by name or path; if the
        // locator is missing, the component is disabled so LateUpdate stops.
        Transform bone = agent.GetComponentInChildren(typeof(AnimationController)).transform;

        //Search for optional get
        attachmentPoint = bone.Find(locator);

        if (!attachmentPoint)
        {
            Debug.LogError(string.Format("Unable to find locator \"{0}\" on agent \"{1}\" for prop \"{2}\", disabeling prop",
                                         locator, bone.parent.name, this.name));
            this.enabled = false;
        }
    }

    void LateUpdate()
    {
        if (this.attachmentPoint != null)
        {
            cachedTransform.position = attachmentPoint.position;
            cachedTransform.rotation = attachmentPoint.rotation;
        }
    }

    public void ChangeLocator(string locator, Component agent)
    {
        this.locator = locator;
        Attach(agent);
    }
}
