/*
 * Wraps one AudioSource that AudioController creates for a GameObject. It adds a per-clip base
 * volume and loads clips by name through AssetController. Until Init has run, audio is null and
 * every playback and volume method does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundClip {
    public string clipName = "";
    public float volume = 1.0f;
    [HideInInspector]
    protected AudioSource audio;

    public bool isPlaying { get { return ( audio != null ) && audio.isPlaying; } }
    /// <summary>
    /// Length of the loaded clip in seconds, or 0 when there is no source or no clip.
    /// </summary>
    public float duration { get { return ( audio != null ) && ( audio.clip != null ) ? audio.clip.length : 0.0f; } }

    private GameObject _gameObject;
    public GameObject gameObject { get { return _gameObject; } }

    public SoundClip() { }

    public virtual void Init( GameObject gameObject ) {
        if( gameObject == null ) {
            Debug.LogWarning( "Unable to instantiate audio source when the GameObject is null" );
        }
        else {
            audio = AudioController.get.AddAudio( this, gameObject );
            PropagateVolume();
        }
        // Stored even when null, so gameObject returns exactly what Init received.
        _gameObject = gameObject;
    }

    public void SetClipName( string newClipName ) {
        clipName = newClipName;
        if( audio != null ) {
            audio.clip = AssetController.get.GetAudioClipByName( clipName );
        }
    }

    /// <summary>
    /// The given level scales the base volume instead of replacing it: a base of 0.8 with
    /// SetVolume(0.5) gives 0.4.
    /// </summary>
    public void SetVolume( float volume ) {
        if( audio != null ) {
            audio.volume = this.volume * volume;
        }
    }

    public void Play() {
        TogglePlay( true );
    }

    /// <summary>
    /// Stops first so the source never changes clips while playing. An empty name leaves it
    /// stopped.
    /// </summary>
    public void Play( string clipName ) {
        if( audio != null ) {
            audio.Stop();
            SetClipName( clipName );
            if( clipName != "" ) {
                audio.Play();
            }
        }
    }

    public virtual void TogglePlay( bool play ) {
        if( audio != null ) {
            if( play ) {
                if( !isPlaying ) {
                    audio.Play();
                }
            }
            else {
                // Pauses rather than stops, so a later TogglePlay(true) resumes from the same
                // position.
                audio.Pause();
            }
        }
    }

    public void ToggleLoop( bool loop ) {
        if( audio != null ) {
            audio.loop = loop;
        }
    }

    public void Stop() {
        if( audio != null ) {
            audio.Stop();
        }
    }

    public virtual void Validate() {
        volume = Mathf.Clamp01( volume );
        PropagateVolume();
    }

    void PropagateVolume() {
        if( audio != null ) {
            audio.volume = this.volume;
        }
    }

    public override string ToString() {
        return clipName;
    }
}
