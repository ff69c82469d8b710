/*
 * Describes one character type and builds instances of it. Spawn first calls SpawnMesh, which
 * instantiates the model, adds an AnimationController on the "Root" bone fed with the rig's
 * animations from TemplateController, applies one material set picked by Utilities.GetRandomObject
 * and adds FreezeLocal to each custom locator. SpawnProps then parents inactive prop copies under
 * their locators. The query methods look up body animations, containers and face animations
 * through the rig information for rigID. Changing a value in the inspector flags
 * TemplateController for refresh and marks all timelines dirty.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Controllers/Agent Template ^%t")]
public class AgentTemplate : MonoBehaviour
{	
	public TemplateID templateID;
	public Transform model;
	public RigID rigID;
	public bool useFacialAnimations = false;
	public Obstacle.Shape obstacleShape;
	public Vector3 obstacleSize;
	public CostFactors costFactors;
	public MovementInformation movement;
	public MaterialSet[] materialSets;
	public PropSet[] propSets;
	public string[] customLocators;

	void OnValidate()
	{
		TemplateController.refresh = true;
		TimelineComponent.SetAllDirty();
	}
	
	/// <summary>
	/// Props are added only when a mesh came back; a missing model makes both SpawnMesh and Spawn
	/// return null.
	/// </summary>
	public Transform Spawn()
	{	
		Transform characterMesh = SpawnMesh();
		if (characterMesh)
			SpawnProps(characterMesh);
		return characterMesh;
	}
	
	public Transform SpawnMesh()
	{
		if (model)
		{
			Transform character = Object.Instantiate(model, Vector3.zero, Quaternion.identity) as Transform;
			// Strips the last 7 characters, the "(Clone)" suffix Unity adds to instantiated
			// objects, so "Hero(Clone)" becomes "Hero".
			character.name = character.name.Remove(character.name.Length - 7, 7);
			// Animation setup needs a bone named exactly "Root"; without it the character is still
			// returned, but it has no AnimationController and no facial restorer.
			Transform root = Utilities.FindTransformByName(character, "Root");
			if (root)
			{
				AnimationController animationController = root.gameObject.AddComponent(typeof(AnimationController)) as AnimationController;
				RigInformation rigInformation = TemplateController.get.GetRigInformation(rigID);
				// Body animations are always added; the five facial groups below are added only
				// when the rig has facial data and useFacialAnimations is set.
				animationController.AddAnimations(rigInformation.bodyAnimations);
				
				//handle facial replacement
				if (rigInformation.hasFacial && useFacialAnimations) //only create the helper if this character has a facial setup and the setting is enabled
				{
					animationController.AddAnimations(rigInformation.facialAnimations.headAnimations);
					animationController.AddAnimations(rigInformation.facialAnimations.eyesAnimations);
					animationController.AddAnimations(rigInformation.facialAnimations.eyelidAnimations);
					animationController.AddAnimations(rigInformation.facialAnimations.faceAnimations);
					animationController.AddAnimations(rigInformation.facialAnimations.mouthAnimations);

					CopyFacialGroups facialRestorer = root.gameObject.AddComponent(typeof(CopyFacialGroups)) as CopyFacialGroups;
					facialRestorer.Init();
				}

				// Init is called after every animation set has been added, with the template ID as
				// a string.
				animationController.Init(templateID.ToString());
			}
			else
			{
				Debug.Log(string.Format("{0} didn't have a bone named \"Root\", could not attach any AnimationController nor a facial restorer", templateID));
			}

			//handle material setup
			if (materialSets.Length > 0)
			{
				MaterialSet materialSet = Utilities.GetRandomObject(materialSets);
				if (materialSet != null)
				{
					foreach (MaterialInformation materialInformation in materialSet.renderers)
					{
						GameObject rendererObject = Utilities.FindGameObjectByName(character.gameObject, materialInformation.rendererName);
						if (rendererObject)
						{
							Renderer renderer = rendererObject.GetComponent(typeof(Renderer)) as Renderer;
							if (renderer)
							{
								// Replaces the renderer's whole materials array, so the entries
								// must line up with the renderer's material slots.
								renderer.materials = materialInformation.materials;
							}
							else
							{
								Debug.LogWarning(string.Format("The GameObject {0} didn't have a renderer attached", materialInformation.rendererName));
							}
						}
						else
						{
							Debug.LogWarning(string.Format("Couldn't find a GameOject with the name {0}", materialInformation.rendererName));
						}
					}
				}
			}
			
			// Missing locators only log a warning; the rest still get FreezeLocal.
			foreach (string locatorName in customLocators)
			{
				Transform locator = Utilities.FindTransformByName(character, locatorName);
				if (locator)
				{
					locator.gameObject.AddComponent(typeof(FreezeLocal));
				}
				else
				{
					Debug.LogWarning(string.Format("Couldn't find a locator named {0} in the model {1}", locatorName, model.name));
				}
			}
			return character;
		}
		else
		{
			Debug.LogWarning(string.Format("No characterModel found in AgentTemplate (TemplateID is: {0}), you probably forgot to drag it into the slot.", templateID));
		}
		return null;
	}

	/// <summary>
	/// Every prop of every set is instantiated here, not a random pick; GetRandomProps returns the
	/// names of one chosen prop per set.
	/// </summary>
	void SpawnProps(Transform mesh)
	{
		foreach (PropSet propSet in propSets)
		{
			foreach (PropInformation propInformation in propSet.props)
			{
				Transform locator = Utilities.FindTransformByName(mesh, propSet.locator);
				if (locator)
				{
					if (propInformation.model)
					{
						Transform propModel = Object.Instantiate(propInformation.model) as Transform;
						// Same "(Clone)" strip as the character, so the instance name equals the
						// prefab name that HasProp and GetRandomProps compare against.
						propModel.name = propModel.name.Remove(propModel.name.Length - 7, 7);
						propModel.transform.parent = locator;
						propModel.localPosition = Vector3.zero;
						propModel.localRotation = Quaternion.identity;
						// Props start hidden along with all their children, and stay that way
						// until other code activates them.
						propModel.gameObject.SetActiveRecursively(false);
					}
					else
					{
						Debug.LogWarning("Missing prop in locator " + propSet.locator, this);
					}
				}
				else
				{
					Debug.LogWarning(string.Format("Couldn't find locator [{0}] in {1}", propSet.locator, mesh.name), this);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns at most one name per prop set, skipping sets whose pick is null or has no model.
	/// </summary>
	public List<string> GetRandomProps()
	{
		List<string> propList = new List<string>();
		foreach (PropSet propSet in propSets)
		{
			PropInformation propInformation = Utilities.GetRandomObject(propSet.props);
			if (propInformation != null && propInformation.model)
			{
				propList.Add(propInformation.model.name);
			}
		}
		return propList;
	}
	
	public bool HasProp(string propName)
	{
		foreach (PropSet propSet in propSets)
		{
			foreach (PropInformation propInformation in propSet.props)
			{
				if (propInformation.model && propInformation.model.name == propName)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Searches body animations only; HasEmotion searches face animations and HasContainer searches
	/// containers.
	/// </summary>
	public bool HasAnimation(string name)
	{
		foreach (AnimationClip animation in TemplateController.get.GetRigInformation(rigID).bodyAnimations.animations)
		{
			if (animation != null && animation.name == name)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike HasAnimation, a miss logs a warning and returns null.
	/// </summary>
	public AnimationClip GetAnimation(string name)
	{
		foreach (AnimationClip animation in TemplateController.get.GetRigInformation(rigID).bodyAnimations.animations)
		{
			if (animation != null && animation.name == name)
			{
				return animation;
			}
		}
		Debug.LogWarning(string.Format("Animation {0} not found for {1}", name, rigID), this);
		return null;
	}
	
	public bool HasContainer(string name)
	{
		foreach (AnimationContainer container in TemplateController.get.GetRigInformation(rigID).animationContainers)
		{
			if (container.name == name)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool HasEmotion(string name)
	{
		foreach (AnimationClip animation in TemplateController.get.GetRigInformation(rigID).facialAnimations.faceAnimations.animations)
		{
			if (animation != null && animation.name == name)
			{
				return true;
			}
		}
		return false;
	}
	
	public string GetAnimationFromContainer(string name)
	{
		RigInformation info = TemplateController.get.GetRigInformation(rigID);
		return info.GetRandomAnimationNameFromContainer(name);
	}
	
	/// <summary>
	/// Chains a random name from the container into GetAnimation, so an unknown name ends in a
	/// warning and null.
	/// </summary>
	public AnimationClip GetAnimationClipFromContainer(string name)
	{
		RigInformation info = TemplateController.get.GetRigInformation(rigID);
		string animationName = info.GetRandomAnimationNameFromContainer(name);
		return GetAnimation(animationName);
	}
	
	[System.Serializable]
	public class PropSet
	{
		/// <summary>
		/// Default locator for new prop sets; each prop in the set is attached under this
		/// transform.
		/// </summary>
		public string locator = "R_Hand_Loc";
		public PropInformation[] props = new PropInformation[0];
	}

	[System.Serializable]
	public class PropInformation: IProbabilityObject
	{
		public Transform model;
		public float probability = 1;
		
		public float GetProbability()
		{
			return probability;
		}
	}
	
	[System.Serializable]
	public class MaterialSet: IProbabilityObject
	{
		public MaterialInformation[] renderers = new MaterialInformation[0];
		public float probability = 1;

		public float GetProbability()
		{
			return probability;
		}
	}

	[System.Serializable]
	public class MaterialInformation
	{
		public Material[] materials = new Material[0];
		public string rendererName = "Hips";
	}
}
