/*
 * Applies lava effects to colliders carrying a Puppet: entering plays "BurnDmgFX", staying drains
 * a Glatorian agent's health, and leaving stops emission under the child named "BurnDmgFX".
 */
using UnityEngine;

public class LavaDamage : MonoBehaviour
{
	public LavaDamage() {
	}
	
	private void OnTriggerEnter(Collider collider) {
		Puppet puppet = collider.gameObject.GetComponent(typeof(Puppet)) as Puppet;
		if (puppet) {
			EffectController.get.PlayEffect("BurnDmgFX", puppet.transform);
		}
	}
	
	private void  OnTriggerExit(Collider collider) {
		Puppet puppet = collider.gameObject.GetComponent(typeof(Puppet)) as Puppet;
		if (puppet) {
			Transform burnDmgFX = Utilities.FindTransformByName(puppet.transform, "BurnDmgFX");
			if (burnDmgFX) {
				foreach (ParticleEmitter emitter in burnDmgFX.gameObject.GetComponentsInChildren(typeof(ParticleEmitter))) {
					// This stops new particles; existing ones live out their lifetime.
					emitter.emit = false;
				}
			}
		}
	}
	
	private void  OnTriggerStay(Collider collider) {
		Puppet puppet = collider.gameObject.GetComponent(typeof(Puppet)) as Puppet;
		if (puppet) {
			Glatorian glatorian = puppet.agent as Glatorian;
			if (glatorian) {
				// The Time.deltaTime scaling makes lavaDamage a rate per second.
				glatorian.health -= InfoController.get.lavaDamage * Time.deltaTime;
			}
		}
	}
}
