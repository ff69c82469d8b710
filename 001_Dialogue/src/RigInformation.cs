using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// Adds this component to the Component menu, under Controllers
[AddComponentMenu("Controllers/Rig Information %r")]

// Each character in the game has a few animation systems. An animation system defines
// how the animations interact with each other (for example two animations can play at 
// the same time) and how the transitions between animations work.
public class RigInformation : MonoBehaviour
{
	// The optional rig. If there is none this is equivalent to RigID.NONE,
	// all other cases will be mutually exclusive!
	public RigID	rigID;

	// Lists all animations that play on the body layer (cause all animations on
	// that layer are mutually exclusive, this practically means this is a list
	// of all animations that the model has).
	public AnimationCollection bodyAnimations	= new AnimationCollection(WrapMode.ClampForever, 1, 0, Layer.BODY, AnimationBlendMode.Blend);

	// The optional facial animations
	public bool hasFacial;
	public FacialAnimation facialAnimations		= new FacialAnimation();

	// The custom user-defined animation containers, they semantically group animation(s) in logical containers
	public AnimationContainer[] animationContainers  = new AnimationContainer[0];

	public string GetRandomAnimationNameFromContainer(string containerName)
	{
		foreach (AnimationContainer container in animationContainers)
		{
			if (container.name == containerName)
			{
				return 	container.GetRandomAnimationName();
			}
		}
		Debug.Log(string.Format("No animation container with name \"{0}\" found", containerName));
		return "Idle";
	}
	
	/// <summary>
	/// Called by Unity when a value changes in the Inspector.
	/// Keeps the body animations and the animation containers sorted, gives every container a unique name
	/// without spaces and clears container entries that refer to an unknown body animation.
	/// </summary>
	private void OnValidate()
	{
		TemplateController.refresh = true;

		// Sort bodyAnimations.animations, such that in the Character Animation menu in the Unity3D Inspector
		// the body animations are nicely ordered alphabetically, making it easier to find an animation
		if (!Utilities.IsSorted(bodyAnimations.animations, new AnimationClipNameComparer()))
		{
			// Sort the bodyAnimations array based on the name of the animation (case insensitive)
			Array.Sort(bodyAnimations.animations, new AnimationClipNameComparer());
		}
			
		List<string> animationContainerNames = new List<string>();
		foreach (AnimationContainer animationContainer in animationContainers)
		{
			// Replace all occurences of spaces
			animationContainer.name = animationContainer.name.Replace(" ", "");
				
			while (animationContainerNames.Contains (animationContainer.name)) {
				animationContainer.name = Utilities.IncrementName (animationContainer.name);
			}
			
			animationContainerNames.Add (animationContainer.name);
			foreach (AnimationValuePair animationValue in animationContainer.animations) 
			{
				if (animationValue.animation != "") 
				{
					bool found = false;
					foreach (AnimationClip bodyAnimation in bodyAnimations.animations) 
					{
						if (bodyAnimation && animationValue.animation == bodyAnimation.name) 
						{
							found = true;
							break;
						}
					}
					if (!found) 
					{
						animationValue.animation = "";
					}
				}
			}
			
			if (!Utilities.IsSorted(animationContainer.animations, new AnimationValuePair.AnimationNameComparer()))
			{
				Array.Sort(animationContainer.animations, new AnimationValuePair.AnimationNameComparer());
			}
		}

		// Using the custom comparer NameComparer (defined in AnimationContainer.cs), sort all items in the animationContainers array, such that,
		// in the Character Animation menu in the Unity3D Inspector the animation containers are nicely ordered alphabetically
		if (!Utilities.IsSorted(animationContainers, new AnimationContainer.NameComparer()))
		{
			Array.Sort(animationContainers, new AnimationContainer.NameComparer());
		}
	}

	/// <summary>
	/// Context menu item 'Copy Rig': adds a new RigInformation component to this game object
	/// with copies of the body and facial animation collections of this one.
	/// </summary>
	[ContextMenu("Copy Rig")]
	private void CopyRigComponent()
	{
		RigInformation rigInfo = gameObject.AddComponent(typeof(RigInformation)) as RigInformation;

		// The optional rig. If there is none this is equivalent to RigID.NONE,
		// all other cases will be mutually exclusive!
		rigInfo.rigID = RigID.NONE;

		// Lists all animations that play on the body layer (cause all animations on
		// that layer are mutually exclusive, this practically means this is a list
		// of all animations that the model has).
		rigInfo.bodyAnimations = bodyAnimations.Clone();

		rigInfo.facialAnimations.headAnimations = facialAnimations.headAnimations.Clone();
		rigInfo.facialAnimations.eyesAnimations = facialAnimations.eyesAnimations.Clone();
		rigInfo.facialAnimations.eyelidAnimations = facialAnimations.eyelidAnimations.Clone();
		rigInfo.facialAnimations.faceAnimations = facialAnimations.faceAnimations.Clone();
		rigInfo.facialAnimations.mouthAnimations = facialAnimations.mouthAnimations.Clone();
	}

	/// <summary>
	/// Sorting comparer used in the OnValidate function
	/// </summary>
	public class AnimationClipNameComparer : IComparer<AnimationClip>
	{
		public int Compare(AnimationClip x, AnimationClip y)
		{
			// Missing or unnamed clips are sorted last
			if (x == null || x.name == "")
			{
				return 1;
			}
			if (y == null || y.name == "")
			{
				return -1;
			}
			return new CaseInsensitiveComparer().Compare(x.name, y.name);
		}
	}
}
