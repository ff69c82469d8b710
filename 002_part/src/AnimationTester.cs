/*
 * Plays the object's default animation clip back and forth forever at the chosen speed once it
 * starts.
 */
using UnityEngine;

public class AnimationTester : MonoBehaviour {
	public float speed = 1.0f;
	
	// Use this for initialization
	public void Start () {
		if(animation.clip != null)
		{
			animation[animation.clip.name].speed = speed;
			animation[animation.clip.name].wrapMode = WrapMode.PingPong;
			animation.Play(animation.clip.name);
		}
	}
}
