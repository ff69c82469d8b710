/*
 * Makes an effect object clean itself up. From Start, a coroutine checks every one to two seconds
 * whether any legacy particle emitter remains in its hierarchy, and destroys the object once none
 * does. NameComparer orders effects by name for EffectController's list.
 */
using UnityEngine;
using System.Collections;

public class ParticleEffect : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(PerformCheckupCheck());
	}
	
	IEnumerator PerformCheckupCheck()
	{
		while (true)
		{
			if (!HasAnyParticleSystems(transform))
			{
				Destroy(gameObject);
			}
			
			yield return new WaitForSeconds(1f + Random.value);
		}
	}
	
	bool HasAnyParticleSystems(Transform root)
	{
		// Looks for the legacy particleEmitter component, searching children depth-first and
		// stopping at the first one found.
		if (root.particleEmitter != null)
		{
			return true;
		}
		
		foreach (Transform child in root)
		{
			if (HasAnyParticleSystems(child))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public class NameComparer : System.Collections.Generic.IComparer<ParticleEffect>
	{
		public int Compare(ParticleEffect x, ParticleEffect y)
		{
			// Null or unnamed effects sort after named ones, and any two of them compare as equal.
			if (x == null || x.name == "")
			{
				return (y == null || y.name == "") ? 0 : 1;
			}
			
			if (y == null || y.name == "")
			{
				return -1;
			}
			
			return new System.Collections.CaseInsensitiveComparer().Compare(x.name, y.name);
		}
	}
}
