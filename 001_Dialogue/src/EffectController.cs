/*
 * Spawns named particle-effect prefabs at a transform and removes them again. Callers reach the
 * one shared controller through the static get property, which loads it from Resources on first
 * use. Every PlayEffect and PlayEffectWithoutParenting overload funnels into the five-argument
 * PlayEffect, filling in the defaults: rotation applied, parented, and a white tint. Effects are
 * looked up by prefab name in the effects array, which OnValidate keeps in name order. StopEffect
 * finds spawned copies by the instance name that PlayEffect assigns to them.
 */
using UnityEngine;
using System;

public class EffectController : MonoBehaviour
{
	private static EffectController instance = null;
	
	public ParticleEffect[] effects = new ParticleEffect[0];
	
	public static EffectController get
	{
		get
		{
			if (instance == null)
			{
				// The loaded object is cached in instance, so later reads skip Resources.Load; if
				// the load returns nothing, instance stays null and the next read tries again.
				instance = Resources.Load("Lanlelor/EffectController", typeof(EffectController)) as EffectController;
			}
			
			return instance;
		}
	}
	
	public void Touch(){}
	
	public void PlayEffect(string name, Transform transform)
	{
		PlayEffect(name, transform, true);
	}
	
	public void PlayEffect(string name, Transform transform, Color tintColor)
	{
		PlayEffect(name, transform, true, true, tintColor);
	}
	
	public void PlayEffect(string name, Transform transform, bool applyRotation)
	{
		PlayEffect(name, transform, applyRotation, true);
	}
	
	public void PlayEffect(string name, Transform transform, bool applyRotation, bool setTransformAsParent)
	{
		PlayEffect(name, transform, applyRotation, setTransformAsParent, Color.white);
	}
	
	public void PlayEffect(string name, Transform transform, bool applyRotation, bool setTransformAsParent, Color tintColor)
	{
		if (transform)
		{
			// This is a linear search by exact, case-sensitive name, so if two prefabs share a
			// name the first match wins.
			ParticleEffect effect = Array.Find<ParticleEffect>(effects, delegate(ParticleEffect current) 
				{ 
					return current.name == name; 
				}
			);
			
			if (effect)
			{
				ParticleEffect inst = Instantiate(effect, transform.position, (applyRotation)?(transform.rotation):(Quaternion.identity)) as ParticleEffect;
				// Renaming the clone drops Unity's "(Clone)" suffix, which StopEffect depends on
				// when it matches children by name.
				inst.name = name;
				
				if (setTransformAsParent)
				{
					inst.transform.parent = transform;
				}
				
				// Passing true includes inactive children, and r.materials hands back this
				// renderer's own material instances, so the tint changes only this clone.
				foreach (Renderer r in inst.GetComponentsInChildren(typeof(Renderer), true))
				{
					foreach (Material mat in r.materials)
					{
						if (mat && mat.HasProperty("_TintColor"))
						{
							mat.SetColor("_TintColor", tintColor);
						}
					}
				}
			}
			else
			{
				Debug.LogWarning(string.Format("Couldn't find the effect {0}", name));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("Transform is null (effect was :{0})", name));
		}
	}
	
	public void PlayEffectWithoutParenting(string name, Transform transform)
	{
		PlayEffectWithoutParenting(name, transform, Color.white);
	}
	
	public void PlayEffectWithoutParenting(string name, Transform transform, Color tintColor)
	{
		PlayEffect(name, transform, true, false, tintColor);
	}
	
	public void StopEffect(string name, Transform transform)
	{
		if (transform)
		{
			ParticleEffect effect = Array.Find<ParticleEffect>(effects, delegate(ParticleEffect current) 
				{ 
					return current.name == name; 
				}
			);
			
			if (effect)
			{
				// Only active children and the transform itself are searched, and every one named
				// like the effect is destroyed, including copies spawned by other calls.
				foreach (ParticleEffect current in transform.gameObject.GetComponentsInChildren(typeof(ParticleEffect)))
				{
					if (current.gameObject.name == name)
					{
						Destroy(current.gameObject);
					}
				}
			}
		}
	}
	
	private void OnValidate()
	{
		// The array is sorted only when it is out of order, which keeps the Inspector list in name
		// order; the lookup above does not depend on that order.
		if (!Utilities.IsSorted<ParticleEffect>(effects, new ParticleEffect.NameComparer()))
		{
			Array.Sort(effects, new ParticleEffect.NameComparer());
		}
	}
}
