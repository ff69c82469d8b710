/*
 * Looks up a movie by name, routes its sound through an AudioSource that it adds if needed, and
 * shows the movie with a play button.
 */
using UnityEngine;

public class Video : MonoBehaviour {
	
	MovieTexture video;
	public string videoName = "";
	
	// Use this for initialization
	void Start ()
	{
		video = AssetController.get.GetMovieTextureByName(videoName);
		
		if(gameObject.audio == null)
			gameObject.AddComponent(typeof(AudioSource));
		
		
		
		if(video != null)
		{
			audio.clip = video.audioClip;
			
			video.Stop();
			
			audio.Stop();
		}

	}
	

	void OnGUI()
	{
		if(video != null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			GUILayout.Box(video);
			if(GUILayout.Button("play"))
			{
				// Audio and video start together so the sound stays in step with the picture.
				audio.Play();
				video.Play();
			}
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
		}
	}
}
