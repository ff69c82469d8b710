/*
 * Maps animation names to sound clip names and sounds one clip per component as animations change.
 * Init builds the table. Each Play looks up the animation and does one of three things: it starts
 * that clip, leaves the same clip alone if it is still playing, or stops or fades whatever is
 * sounding if the entry's clip name is empty. The clip is created on first use. FadeOut runs as a
 * coroutine started by name, so a later Play can cancel it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays sounds for animations.
/// </summary>
public class AnimationSound : MonoBehaviour {

    [System.Serializable]
    public class AnimationSoundPair {
        public string animation;
        public string clipName;
    }

    /// <summary>
    /// Holds animation name to clip name. It stays null until Init gets a non-null array, and Play
    /// treats null as not yet initialized.
    /// </summary>
    private Dictionary<string, string> soundTable;
    /// <summary>
    /// Created by the first Play with a non-empty clip name and reused after that, so this
    /// component sounds at most one clip at a time.
    /// </summary>
    private ConstantSoundClip clip;

    public void Init( AnimationSoundPair[] animationSounds ) {
        if( gameObject != null ) {
            if( animationSounds != null ) {
                soundTable = new Dictionary<string, string>( animationSounds.Length );
                foreach( AnimationSoundPair pair in animationSounds ) {
                    // The first entry for an animation wins; later duplicates are only logged.
                    if( !soundTable.ContainsKey( pair.animation ) ) {
                        Debug.Log( "Setting sound table " + pair.animation + " = " + pair.clipName, gameObject );
                        soundTable[pair.animation] = pair.clipName;
                    }
                    else {
                        Debug.LogWarning( "Duplicate animation sound detected (animation: " + pair.animation + ", clip name: " + pair.clipName + ")", gameObject );
                    }
                }
            }
        }
        else {
            Debug.LogError( "AnimationSound component must be attached to a GameObject" );
        }
    }

    public void Play( string animationName, bool loop ) {
        Play( animationName, 0.0f, loop );
    }

    public void Play( string animationName, float blendTime, bool loop ) {
        if( soundTable != null ) {
            if( soundTable.ContainsKey( animationName ) ) {
                string clipName = soundTable[animationName];
                // An empty clip name is a silence entry: it stops or fades the current sound
                // instead of playing one.
                if( clipName != "" ) {
                    bool playing = false;
                    if( clip == null ) {
                        clip = new ConstantSoundClip();
                        clip.Init( gameObject );
                        playing = false;
                        Debug.Log( "Clip initialized" );
                    }
                    else {
                        // If the same clip is still sounding, it is not restarted, so a repeated
                        // animation keeps its sound running.
                        playing = ( clip.isPlaying && ( clipName == clip.clipName ) );
                    }
                    // Cancels any fade left over from a silence entry and restores full volume.
                    // Otherwise the old coroutine would fade the new sound down and stop it.
                    StopCoroutine( "FadeOut" );
                    clip.SetVolume( 1.0f );
                    if( !playing ) {
                        // Looping is set on every call and overrides the looping that
                        // ConstantSoundClip.Init turns on.
                        clip.ToggleLoop( loop );
                        Debug.Log( "Playing sound " + clipName + " for animation " + animationName + " (" + gameObject.name + ")", gameObject );
                        clip.Play( clipName );
                    }
                    else {
                        Debug.Log( "Sound already playing " + clipName + " for animation " + animationName + " (" + gameObject.name + ")", gameObject );
                    }
                }
                else if( clip != null ) {
                    // blendTime only matters here. Zero stops at once; a positive value fades over
                    // that many seconds.
                    if( blendTime == 0.0f ) {
                        Debug.Log( "Stopping current sound, animation " + animationName + " (" + gameObject.name + ")", gameObject );
                        Stop();
                    }
                    else {
                        Debug.Log( "Fading out current sound, animation " + animationName + " (" + gameObject.name + ")", gameObject );
                        // Restarting the coroutine by name keeps only one fade running.
                        StopCoroutine( "FadeOut" );
                        StartCoroutine( "FadeOut", blendTime );
                    }
                }
            }
            else {
                Debug.Log( "No sound assigned for animation " + animationName + ", ignoring (" + gameObject.name + ")", gameObject );
            }
        }
        else {
            Debug.LogError( "Unable to play animation sound because the sound table has not initialized. Remember to call Init()", gameObject );
        }
    }

    /// <summary>
    /// Elapsed time comes from realtimeSinceStartup, so Time.timeScale does not change it. Example:
    /// with duration 0.5, at 0.25 s the volume is Lerp(1, 0, 0.5) = 0.5. The loop ends on the first
    /// frame at or past 0.5 s and then stops the clip.
    /// </summary>
    private IEnumerator FadeOut( float duration ) {
        // Fade out the sound
        Debug.Log( "fade duration " + duration );
        float startTime = Time.realtimeSinceStartup;
        float startVolume = 1.0f;
        float endVolume = 0.0f;
        float fadeTime;
        while( true ) {
            fadeTime = Time.realtimeSinceStartup - startTime;
            clip.SetVolume( ( duration > 0.0f ) ? Mathf.Lerp( startVolume, endVolume, ( fadeTime / duration ) ) : endVolume );
            yield return 0;
            if( duration <= fadeTime ) {
                break;
            }
        }
        clip.Stop();
    }

    /// <summary>
    /// Does nothing until a non-empty Play has created the clip.
    /// </summary>
    public void Stop() {
        if( clip != null ) {
            clip.Stop();
        }
    }
}
