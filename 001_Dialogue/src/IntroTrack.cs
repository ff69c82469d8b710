using UnityEngine;
using System.Collections;

public class IntroTrack : Timeline, System.IComparable {
	
	private IntroAction[] actions;						//Cache the actions to be executed
	private bool executing;								//The current execution state
	private Texture image;								//The image to optionally show
	private bool imageFullscreen;						//Whether to show it fullscreen
	private MovieTexture videoClip;						//The video to optionally show
	private float imageScale = 1.0f;					//The image dimensions if not fullscreen
	private bool videoClipFullscreen = true;			//Whether to show the video fullscreen
	private float videoClipScale = 1.0f;				//The video dimensions if not fullscreen
	
	public Priority priority;							//The priority of the IntroTrack, NORMAL or HIGH
	
	public enum Priority {								//The various priority levels
		NORMAL,
		HIGH,
	}
	
	int System.IComparable.CompareTo(object obj) {		//Checks if this IntroTrack is of higher priority than the other IntroTrack
		int ret;
		float priorityDifference = (int)priority - (int)(obj as IntroTrack).priority;
		if(priorityDifference < 0.0f)
			ret = 1;
		else if(priorityDifference == 0.0f)
			ret = 0;
		else
			ret = -1;
		return ret;							
	}
	
	public bool isExecuting {							//Getter method for whether this IntroTrack is currently executing
		get {
			return executing;
		}
	}
		
	public void Init(string introState) {
		TimelineState state = GetState(introState);		//Get the current state
		if(state != null) {
			TimelineComponent[] comps = state.actions;	//Get all the actions in that state
			actions = new IntroAction[comps.Length-1];	//And assign them to the IntroTrack's actions
			for(int i = 0; i < actions.Length; i++) {
				actions[i] = (IntroAction)comps[i+1];
			}
		} else {
			actions = new IntroAction[0];				//If no actions are assigned to this track in the Inspector, just assign an
		}												//empty array so that nothing bad happens (hopefully)
	}
	
	public void Execute() {								//Method that's called externally (by the IntroPlayer) to execute the track
		executing = true;
		StartCoroutine("DoExecute"); 
	}
	
	private IEnumerator DoExecute() {					//The main Coroutine of the track that executes the actions in order
		if(actions != null) {
			for(int i = 0; i < actions.Length; i++) {
				IntroAction a = actions[i];
				a.Init(this);							//Notify each action that it is part of the track
				yield return a.StartCoroutine("Execute");
			}
		}
		Stop();											//Call Stop() once all the actions are finished executing
	}
	
	public void Stop () {								//Notify each action that the track is finished executing
		if(actions != null) {
			StopCoroutine("DoExecute");
			foreach(IntroAction a in actions) {			//(so that the actions can clean themselves up if necessary)
				a.Stop();
			}
		}
		executing = false;
	}
	
	public void ShowImage(Texture image, bool fullscreen, float scale) {	//Gets called by an action to display an image in this track		
		this.image = image;														//Cache the image
		imageFullscreen = fullscreen;											//Cache the fullscreen flag
		imageScale = Mathf.Clamp(scale, 0.0f, float.PositiveInfinity);			//Cache the scale	
	}
	
	public void PlayVideo(MovieTexture videoClip, bool fullscreen, float scale) {	//Gets called by an action to play a video in this track		
		if(this.videoClip != null) {							//If there is currently one playing, stop it
			this.videoClip.Stop();
		}
		this.videoClip = videoClip;								//Cache the video
		videoClipFullscreen = fullscreen;						//Cache the fullscreen flag
		videoClipScale = scale;									//Cache the dimensions
		if(videoClip != null) {									//If a new video has been specified, start playing it
			this.videoClip.Play();			
		}
	}
	
	private void OnGUI() {										//Display the image or video
		GUI.color = GUIController.get.color;
		
		GUI.BeginGroup(CameraController.get.screenRect);
		if(videoClip != null) {
			Rect posRect = GetTextureScreenRect(videoClip, videoClipFullscreen, videoClipScale);
			GUI.DrawTexture(posRect, videoClip, ScaleMode.ScaleToFit);
		}
		
		if(image != null){
			Rect posRect = GetTextureScreenRect(image, imageFullscreen, imageScale);
			GUI.DrawTexture(posRect, image, ScaleMode.ScaleToFit);
		}
		GUI.EndGroup();
	}
	
	protected Rect GetTextureScreenRect(Texture texture, bool fullscreen, float scale) {		//Called by OnGUI to get the render bounds for the texture
		Rect screen = CameraController.get.screenRect;
		float width = Mathf.Min(!fullscreen ? texture.width * scale : screen.width * scale, screen.width);
		float height = Mathf.Min(!fullscreen ? texture.height * scale : screen.height * scale, screen.height);
		float x = (screen.width - width)/2;
		float y = (screen.height - height)/2;
		return new Rect(x, y, width, height);
	}
	

	protected override void ChangeState(string state) {
	}
}
