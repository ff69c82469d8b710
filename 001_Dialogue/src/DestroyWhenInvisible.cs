/*
 * Destroys its game object once no camera renders it anymore.
 */
using UnityEngine;

public class DestroyWhenInvisible : MonoBehaviour {
	void OnBecameInvisible () {
		Destroy(gameObject);
	}
}
