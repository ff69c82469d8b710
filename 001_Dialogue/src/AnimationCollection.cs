using UnityEngine;
using System;

/// <summary>
/// Defines a collection of animations and the properties they are played with
/// </summary>
[Serializable]
public class AnimationCollection 
{
	public AnimationCollection(WrapMode wrapMode, float speed, float normalizedTime, Layer layer, AnimationBlendMode blendMode, params string [] mixingTransforms)
	{
		this.wrapMode = wrapMode;
		this.speed = speed;
		this.normalizedTime = normalizedTime;
		this.layer = layer;
		this.blendMode = blendMode;
		this.mixingTransforms = mixingTransforms;
	}
	
	/// <summary>
	/// An array of AnimationClips
	/// </summary>
	public AnimationClip [] animations = new AnimationClip[]{};
	public WrapMode wrapMode = WrapMode.ClampForever;  // what happens at the end of the animation cycle
	public float speed = 1.0f;
	public float normalizedTime = 0.0f;
	public Layer layer;
	public AnimationBlendMode blendMode;
	/// <summary>
	/// The transforms in the skeleton hierarchy from which on the animations are played.
	/// </summary>
	public string [] mixingTransforms;
	
	/// <summary>
	/// Clones this instance.
	/// </summary>
	public AnimationCollection Clone()
	{
		AnimationCollection animationCollection = new AnimationCollection(wrapMode, speed, normalizedTime, layer, blendMode, mixingTransforms);
		animationCollection.animations = animations.Clone() as AnimationClip[];
		return animationCollection;
	}
}

/// <summary>
/// The facial animation collections, one for each facial layer
/// </summary>
[Serializable]
public class FacialAnimation
{
	public AnimationCollection headAnimations = new AnimationCollection(WrapMode.ClampForever, 0, 1, Layer.HEAD, AnimationBlendMode.Blend, new string[] {"Face_FaceGroup", "Face_L_EyeGroup", "Face_MouthGroup", "Face_R_EyeGroup"});
	public AnimationCollection eyesAnimations = new AnimationCollection(WrapMode.Once, 1, 0, Layer.EYES, AnimationBlendMode.Additive, new string[] {"Face_L_EyeGroup", "Face_R_EyeGroup"});
	public AnimationCollection eyelidAnimations = new AnimationCollection(WrapMode.Once, 1, 0, Layer.EYELIDS, AnimationBlendMode.Additive, new string[] {"Face_FaceGroup"});
	public AnimationCollection faceAnimations = new AnimationCollection(WrapMode.ClampForever, 1, 0, Layer.FACE, AnimationBlendMode.Additive, new string[] {"Face_FaceGroup", "Face_MouthGroup"});
	public AnimationCollection mouthAnimations = new AnimationCollection(WrapMode.ClampForever, 1, 0, Layer.MOUTH, AnimationBlendMode.Additive, new string[] {"Face_MouthGroup"});
}
