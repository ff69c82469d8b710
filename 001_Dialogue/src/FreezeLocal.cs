/*
 * Records the local position and rotation in Awake and writes them back on every Update, so local
 * moves or turns made in between are undone.
 */
using UnityEngine;

public class FreezeLocal : MonoBehaviour {

	private Vector3	startLocalPosition = Vector3.zero;
	private Quaternion startLocalRotation = Quaternion.identity;
	
	private Transform cachedTransform;

	void Awake() {
		cachedTransform = transform;
		startLocalPosition = cachedTransform.localPosition;
		startLocalRotation = cachedTransform.localRotation;
	}
     
	void Update() {
		cachedTransform.localPosition = startLocalPosition;
		cachedTransform.localRotation = startLocalRotation;
	}
}
