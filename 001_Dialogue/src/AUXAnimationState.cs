/*
 * Holds the settings for one animation clip: wrap mode, speed, start time, layer, blend mode and
 * mixing transforms. They are copied onto a live AnimationState when the clip is first added to an
 * Animation component.
 */
using UnityEngine;

/// <summary>
/// A state container that keeps track of layer settings for Animation
/// </summary>
public class AUXAnimationState
{
    
    public WrapMode                 wrapMode;
    public float                    speed;
    public float                    normalizedTime;
    public int                      layer;
    public AnimationClip            clip;
    public AnimationBlendMode       blendMode;
    public Transform[]              mixingTransforms;

    /// <summary>
    /// Passes an empty array rather than null, so mixingTransforms can always be enumerated and
    /// ToString's loop simply runs zero times.
    /// </summary>
    public AUXAnimationState(WrapMode wrapMode, float speed, float normalizedTime, int layer, AnimationClip clip, AnimationBlendMode blendMode) : this(wrapMode, speed, normalizedTime, layer, clip, blendMode, new Transform[]{}) {}

    public AUXAnimationState(WrapMode wrapMode, float speed, float normalizedTime, int layer, AnimationClip clip, AnimationBlendMode blendMode, Transform[] mixingTransforms)
    {
        this.wrapMode           = wrapMode;
        this.speed              = speed;
        this.normalizedTime     = normalizedTime;
        this.layer              = layer;
        this.clip               = clip;
        this.blendMode          = blendMode;
        this.mixingTransforms   = mixingTransforms;
    }

    /// <summary>
    /// Builds a one-line summary for debug logs; a missing clip prints as "null" instead of
    /// throwing.
    /// </summary>
    public override string ToString () {
        string rtn = "";
        rtn += string.Format("wrapMode: {0}, speed: {1}, normalizedTime: {2}, layer: {3}, clip: {4}, blendMode: {5}",
            this.wrapMode,
             this.speed,
             this.normalizedTime,
             this.layer,
             (this.clip != null ? this.clip.name : "null"),
             this.blendMode
        );
        rtn += " mixingTransforms: [ ";
        // Each name is followed by a space, so transforms named Head and Jaw give
        // "mixingTransforms: [ Head Jaw ]".
        foreach(Transform t in this.mixingTransforms) {
            rtn += t.name + " ";   
        }
        rtn +="]";
        
        return rtn;
    }

}
