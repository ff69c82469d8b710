/*
 * Central audio singleton, loaded from a resource prefab on first access and kept across scene
 * loads, that plays sound in two ways. Play routes named GUI effects and clip names through a pool
 * of SoundClip objects and reuses any that is idle. PlaySound attaches a new AudioSource to this
 * object for each call and tracks it in autonomousSources by ID, so it can later be stopped, given
 * a new volume or queried. Non-looping sources are removed by a timed coroutine, and a level load
 * destroys every non-global source. Master and environmental volume are clamped to 0..1 and are
 * saved and restored through the IStorable hashtables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioController : MonoBehaviour, IStorable {

	private float _masterVolume;

	public Transform _listener;
	private static AudioController instance;

	/// <summary>
	/// Pool of SoundClip wrappers for Play(string); it grows by one whenever every entry is busy
	/// and is never trimmed.
	/// </summary>
	private List<SoundClip> sounds = new List<SoundClip>();

	/// <summary>
	/// One entry per PlaySound call; IDs need not be unique, so StopSound, SetSoundVolume and
	/// IsPlaying act on every entry sharing an ID.
	/// </summary>
	protected List<SourceInfo> autonomousSources = new List<SourceInfo>();

	/// <summary>
	/// After Init this holds a key for every SoundEffect value, with an empty array for effects
	/// that have no clips, so Play(SoundEffect) never misses a key.
	/// </summary>
	public Dictionary<SoundEffect, string[]> guiClips = new Dictionary<SoundEffect, string[]>();

	private float _environmentalVolume = 1f;

	#region PROPERTIES

	public Transform listener {
		get {
			// Lazy fallback: while no listener is set and a camera exists, the camera's transform
			// becomes the listener; otherwise null is returned.
			if(_listener == null && CameraController.get) {
				listener = CameraController.get.transform;
			}
			return _listener;
		}
 		protected set { _listener = value; }
	}

	// Gets the singleton instance of the AudioController
	public static AudioController get {
		get {
			if(instance == null) {
				// Awake runs during Instantiate and Init runs before the instance is returned, so
				// guiClips is filled before any caller of get can play an effect.
				instance = Instantiate (Resources.Load ("Standard/Instantiated/AudioController", typeof(AudioController))) as AudioController;
				instance.Init();
				// The controller survives scene changes, which is why OnLevelWasLoaded has to
				// clear the sources tied to the old scene.
				DontDestroyOnLoad(instance);
			}

			return instance;
		}
	}

	#endregion

	#region SETUP

	// Acts as the constructor of the object
	private void Init () {
		guiClips[SoundEffect.CLICK_BUTTON] = new string[] { "button_light_2" };

		{
			// Casting the loop index visits values 0 to count-1, so it covers every SoundEffect
			// member only when the enum is numbered consecutively from zero.
			for(int i = 0; i < Enum.GetValues(typeof(SoundEffect)).Length; i++) {
				SoundEffect sound = (SoundEffect)i;

				if(guiClips.ContainsKey(sound)) {
					string[] clips = guiClips[sound];

					foreach(string clip in clips) {
						// The existence check runs only in the editor; builds skip the lookup and
						// the warning.
						if(Application.isEditor && AssetController.get.GetAudioClipByName(clip) == null) {
							Debug.LogWarning("Sound effect " + sound + ": Sound clip is missing \"" + clip + "\"");
						}
					}

				} else {
					// An empty array makes Play(SoundEffect) reach Play(string[]), which logs a
					// warning instead of throwing.
					guiClips[sound] = new string[0];
				}
			}
		}
	}

	/// <summary>
	/// The master volume setter also writes AudioListener.volume, so the global level is 1 as soon
	/// as the prefab is instantiated.
	/// </summary>
	void Awake () {
		// Set default configuration for sound
		masterVolume = 1f;
	}

	#endregion

	#region GENERAL

	// Master volume of all the audio emitting from the speakers
	public float masterVolume {
		get { return _masterVolume; }
		set {
			// For example, 1.5 becomes 1 and -0.2 becomes 0; the clamped value scales all audio
			// through the global listener.
			_masterVolume = Mathf.Clamp01(value);
			AudioListener.volume = _masterVolume;
		}
	}

	// Environmental volume (environmental sounds = ambient sound, music, etc.)
	public float environmentalVolume {
		get { return _environmentalVolume; }
		// Only clamped and stored here; no playback in this class reads it.
		set { _environmentalVolume = Mathf.Clamp01(value); }
	}

	public Vector2 listenerPosition {
		get {
			// Reading the property runs the lazy camera fallback first, so _listener is already
			// set when it is read on the next line.
			if(listener != null) {
				return Utilities.Vector3ToVector2(_listener.position);
			} else if(CameraController.get) {
				return Utilities.Vector3ToVector2(CameraController.get.position);
			}

			// Returned when neither a listener nor a camera is available.
			return Vector2.zero;
		}
	}

	#endregion

	#region PLAY SOUND FUNCTIONS

	// Add an AudioSource for Sound Clips
	public AudioSource AddAudio(SoundClip soundClip, GameObject gameObject) {
		// A child object at the parent's position carries the source, so the sound is placed at
		// the given object; it does not play on awake, and the clip stays null when clipName is
		// the empty string.
		GameObject infoObject = new GameObject("SoundClip");
		infoObject.transform.parent =   gameObject.transform;
		infoObject.transform.position = gameObject.transform.position;

		AudioSource aSource = (AudioSource)(infoObject.AddComponent(typeof(AudioSource)));
		aSource.playOnAwake = false;

		if(soundClip.clipName != "") {
			aSource.clip = AssetController.get.GetAudioClipByName(soundClip.clipName);
		}

		return aSource;
	}

	// Play a random sound from a given array of clip names
	public void Play(SoundEffect sound) {
		Play(guiClips[sound]);
	}

	
	// Play a random sound from a given array of clip names
	public void Play(string[] clipNames) {
		if(clipNames != null && clipNames.Length > 0) {
			// The int overload of Random.Range excludes the maximum, so a 3-element array yields
			// index 0, 1 or 2.
			Play(clipNames[UnityEngine.Random.Range(0, clipNames.Length)]);
		} else {
			Debug.LogWarning("Unable to play a random sound clip when the array of clip names is " + (clipNames != null ? "empty" : "null"));
		}
	}

	// Play a sound from a given clip name
	public void Play(string clipName) {
		SoundClip sound = null;

		// The loop stops at the first SoundClip that is not playing.
		for(int i = 0; sound == null && i < sounds.Count; i++) {
			if(!sounds[i].isPlaying) {
				sound = sounds[i];
			}
		}

		// No idle clip was found, so a new one is bound to this controller's GameObject and kept
		// in the pool for reuse.
		if(sound == null) {
			sound = new SoundClip();
			sound.Init(gameObject);
			sounds.Add(sound);
		}

		if(sound != null) {
			sound.Play(clipName);
		}
	}

	/// <summary>
	/// A null clip still flows down the overloads, but the final overload skips null clips, so
	/// nothing plays.
	/// </summary>
	public void PlaySound (AudioClip clip) {
		if(clip != null) {
			PlaySound(clip.name, clip);
		} else {
			PlaySound("Clip is null!", clip);
		}
	}

	public void PlaySound (string ID, AudioClip clip) {
		PlaySound(ID, clip, false);
	}

	public void PlaySound (string clipName) {
		PlaySound(clipName, false);
	}

	public void PlaySound (string clipName, bool loop) {
		PlaySound(clipName, clipName, loop);
	}
	/// <summary>
	/// The asset lookup may return null, in which case the final overload plays nothing.
	/// </summary>
	public void PlaySound (string ID, string clipName, bool loop) {
		PlaySound(ID, AssetController.get.GetAudioClipByName(clipName), loop);
	}

	public void PlaySound (string ID, AudioClip clip, bool loop) {
		PlaySound(ID, clip, loop, 1f);
	}

	public void PlaySound (string ID, AudioClip clip, bool loop, float volume) {
		if(clip) {
			// Each call adds its own AudioSource to this GameObject, so overlapping sounds do not
			// share a source.
			AudioSource source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			source.clip = clip;
			source.loop = loop;
			source.volume = volume;
			source.Play();

			SourceInfo info = new SourceInfo();
			info.source = source;
			info.ID = ID;
			// Always false here, so every source started by PlaySound is destroyed at the next
			// level load.
			info.global = false;

			autonomousSources.Add(info);

			// Looping sources stay until StopSound(ID) or a level load; a non-looping 2.5 s clip
			// is destroyed and untracked 2.5 s after it starts.
			if(!loop) {
				StartCoroutine(StopSound(info, clip.length));
			}
		}
	}

	IEnumerator StopSound (SourceInfo info, float time) {
		yield return new WaitForSeconds(time);
		if(info != null) {
			Destroy(info.source);
			autonomousSources.Remove(info);
		}
	}

	public void StopSound (string ID) {
		// Destroys and removes every entry with a matching ID; an unknown ID leaves the list
		// unchanged.
		autonomousSources.RemoveAll(delegate(SourceInfo info) {
			if(info.ID == ID) {
				Destroy(info.source);
				return true;
			}
			return false;
		});
	}

	public void SetSoundVolume (string ID, float volume) {
		autonomousSources.ForEach(delegate(SourceInfo info) {
			if(info.ID == ID) {
				// Every entry with the ID gets the clamped volume, for example 1.2 becomes 1.
				info.source.volume = Mathf.Clamp01(volume);
			}
		});
	}

	/// <summary>
	/// Reports whether the ID is still tracked, not the source's playback state: looping sounds
	/// count until stopped, others until their timer fires.
	/// </summary>
	public bool IsPlaying (string ID) {
		foreach(SourceInfo info in autonomousSources) {
			if(info != null && info.ID == ID) {
				return true;
			}
		}

		return false;
	}

	#endregion

	/// <summary>
	/// Unity calls this after a scene loads; non-global sources are destroyed and dropped while
	/// global ones are kept.
	/// </summary>
	void OnLevelWasLoaded () {
		autonomousSources.RemoveAll(delegate(SourceInfo info) {
			if(!info.global) {
				Destroy(info.source);
				return true;
			}
			return false;
		});
	}

	/// <summary>
	/// The runtime type name becomes the storage key, so a subclass stores under its own name.
	/// </summary>
	public string storageID {
		get {
			return this.GetType().ToString();
		}
	}

	public virtual Hashtable storageData {
		get {
			Hashtable ht = new Hashtable();

			ht["masterVolume"] 		= masterVolume;
			ht["environmental"]    	= environmentalVolume;

			return ht;
		}
		set {
			// The casts unbox, so both keys must hold boxed floats; the setters clamp again, and
			// masterVolume also updates AudioListener.
			masterVolume				= (float)value["masterVolume"];
			environmentalVolume			= (float)value["environmental"];
		}
	}

	public virtual Hashtable storageDataDefaults {
		get {
			Hashtable ht = new Hashtable();

			ht["masterVolume"] 			= 1f;
			ht["environmental"]    		= 1f;

			return ht;
		}
	}


	/// <summary>
	/// Pairs a source started by PlaySound with its lookup ID and a flag that protects it from the
	/// level-load cleanup.
	/// </summary>
	protected class SourceInfo {

		public AudioSource source;
		public string ID = "";
		public bool global = false;

	}
}
