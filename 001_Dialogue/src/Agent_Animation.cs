using UnityEngine;

public partial class Agent
{
    /// <summary>
    /// Plays a random animation from the container, a new one is picked when it has played to its end
    /// </summary>
    public void PlayContainer(string containerName)
    {
        string animationName = template.GetAnimationFromContainer(containerName);
        animationInfo = new AnimationInfo(animationName, false, containerName, template.GetAnimation(animationName).length);

        if (animationController != null)
        {
            animationController.Blend(animationName, 1.0f, false);
        }
    }

    public void PlayAnimation(string animationName, bool loop)
    {
        animationInfo = new AnimationInfo(animationName, loop);

        if (animationController != null)
        {
            animationController.Play(animationName, loop);
        }
    }

    public void BlendAnimation(string animationName, float blendTime, bool loop)
    {
        animationInfo = new AnimationInfo(animationName, loop);

        if (animationController != null)
        {
            animationController.Blend(animationName, blendTime, loop);
        }
    }
}
