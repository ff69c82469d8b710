/*
 * Plays ambient and random sounds whose loudness depends on the listener's distance from this
 * object. Three coroutines share targetVolume and currentVolume. ListenerDistance sets the target
 * from the distance. UpdateVolume eases the current volume toward it, applies it to every clip and
 * pauses all clips at zero. PlayRandomSounds plays weighted random clips only while the target is
 * above zero.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoundZone : MonoBehaviour {

    /// <summary>
    /// The band the listener was in at the last check. Only a change of band resets the target or
    /// resumes the ambient sounds.
    /// </summary>
    private enum ZoneType {
        INNER,
        OUTER,
        NONE
    }

    public ConstantSoundClip[] ambientSounds;
    public RandomSoundClip[] randomSounds;
    /// <summary>
    /// The distance where volume reaches zero (the outer edge). radiusMaxVolume is the inner
    /// distance where volume reaches full.
    /// </summary>
    public float radiusMinVolume = 5f;
    public float radiusMaxVolume = 2f;
    private static bool drawGizmos = false;

    private float currentVolume = 0f;
    private float targetVolume = 0f;

    void Start() {
        InitSounds( ambientSounds, randomSounds );
        StartCoroutine( "ListenerDistance" );
        StartCoroutine( "UpdateVolume" );
        StartCoroutine( "PlayRandomSounds" );
    }

    IEnumerator ListenerDistance() {
        while( true ) {
            yield return 0;

            ZoneType lastZoneType = ZoneType.NONE;
            Vector2 zonePos = Utilities.Vector3ToVector2( transform.position );
            float minDistSqr = radiusMinVolume * radiusMinVolume;
            float maxDistSqr = radiusMaxVolume * radiusMaxVolume;
            // Volume falls off linearly between the radii. With radii 5 and 2, invZoneSize is 1/3
            // and minVolumeY is 5/3, so at distance 3.5 the target is 5/3 - 3.5/3 = 0.5.
            float invZoneSize = 1f / ( radiusMinVolume - radiusMaxVolume );
            float minVolumeY = invZoneSize * radiusMinVolume;

            float distTimer = UnityEngine.Random.Range( 0.25f, 0.5f );

            while( true ) {
                Vector2 deltaPos = AudioController.get.listenerPosition - zonePos;
                float deltaPosMagnitudeSqr = deltaPos.sqrMagnitude;

                // Squared distances avoid a square root; the root is taken only inside the falloff
                // band.
                if( deltaPosMagnitudeSqr > minDistSqr ) {
                    if( lastZoneType != ZoneType.NONE ) {
                        targetVolume = 0f;
                        lastZoneType = ZoneType.NONE;
                    }
                }
                else if( deltaPosMagnitudeSqr <= maxDistSqr ) {
                    if( lastZoneType != ZoneType.INNER ) {
                        targetVolume = 1f;
                        if( lastZoneType == ZoneType.NONE ) {
                            // Coming in from silence resumes the ambient loops that UpdateVolume
                            // paused at zero volume.
                            TogglePlay( true, ambientSounds );
                        }
                        lastZoneType = ZoneType.INNER;
                    }
                }
                else {
                    targetVolume = minVolumeY - invZoneSize * deltaPos.magnitude; // y = (radiusMinVolume - x) / zoneSize
                    if( lastZoneType == ZoneType.NONE ) {
                        TogglePlay( true, ambientSounds );
                    }
                    lastZoneType = ZoneType.OUTER;
                }

                yield return new WaitForSeconds( distTimer );
            }
        }
    }

    IEnumerator UpdateVolume() {
        while( true ) {
            yield return 0;

            // volumeReductionTimer grows by this step each tick, so each tick covers a larger
            // share of the gap. With a step of 0.06, the ticks move 6%, 12%, 18% and so on, until
            // the gap is within 0.05; then the volume snaps to the target and the timer resets.
            float volumeReductionTime = UnityEngine.Random.Range( 0.05f, 0.07f );
            float volumeReductionTimer = 0f;
            // Tracked so that a change in the global environmental volume is applied even while
            // the volume sits at its target.
            float lastEnvironmentalVolume = AudioController.get.environmentalVolume;

            while( true ) {
                if( targetVolume != currentVolume ) {
                    float delta = targetVolume - currentVolume;
                    if( Mathf.Abs( delta ) > 0.05f ) {
                        volumeReductionTimer += volumeReductionTime;
                        currentVolume += delta * ( volumeReductionTimer / 1f );
                    }
                    else {
                        volumeReductionTimer = 0f;
                        currentVolume = targetVolume;
                    }

                    if( currentVolume == 0f ) {
                        // Stop playing sounds, since we really can't hear 'em
                        TogglePlay( false, ambientSounds, randomSounds );
                    }
                    else {
                        SetVolume( currentVolume, ambientSounds, randomSounds );
                    }
                }
                else if( lastEnvironmentalVolume != AudioController.get.environmentalVolume ) {
                    SetVolume( currentVolume, ambientSounds, randomSounds );
                    lastEnvironmentalVolume = AudioController.get.environmentalVolume;
                }

                yield return new WaitForSeconds( volumeReductionTime );
            }
        }
    }

    IEnumerator PlayRandomSounds() {
        yield return 0;

        if( randomSounds != null && randomSounds.Length > 0 ) {
            // Picks clips by their probability weights. When Pick returns -1, the random sequence
            // ends.
            RandomPicker picker = new RandomPicker( randomSounds );
            int pick = picker.Pick();
            while( pick != -1 ) {
                // Wait for the listener to get in the audible range
                while( targetVolume == 0f ) {
                    yield return 0;
                }

                RandomSoundClip clip = randomSounds[pick];
                float pause = clip.CalculateWaitTime();

                // Wait for the initial pause, then ..
                yield return new WaitForSeconds( pause );
                // Checked again after the pause, since the listener may have left in the meantime.
                if( targetVolume != 0f ) {
                    clip.Play();

                    // Now wait for the entire duration to pass to prevent a glitch
                    yield return new WaitForSeconds( clip.duration );
                    clip.Stop();
                }

                pick = picker.Pick();
            }
        }
    }

    void TogglePlay( bool play, params SoundClip[][] clipArrays ) {
        foreach( SoundClip[] clipArray in clipArrays ) {
            if( clipArray != null ) {
                foreach( SoundClip clip in clipArray ) {
                    clip.TogglePlay( play );
                }
            }
        }
    }

    void SetVolume( float volume, params SoundClip[][] clipArrays ) {
        foreach( SoundClip[] clipArray in clipArrays ) {
            if( clipArray != null ) {
                foreach( SoundClip clip in clipArray ) {
                    // Each clip gets the zone level times the global environmental volume, and
                    // SoundClip then scales that by its own base volume.
                    clip.SetVolume( volume * AudioController.get.environmentalVolume );
                }
            }
        }
    }

    void InitSounds( params SoundClip[][] clipArrays ) {
        foreach( SoundClip[] clipArray in clipArrays ) {
            if( clipArray != null ) {
                foreach( SoundClip clip in clipArray ) {
                    clip.Init( gameObject );
                }
            }
        }
    }

    float CalcProbabilitySum( RandomSoundClip[] sounds ) {
        float sum = 0f;

        if( sounds != null ) {
            foreach( RandomSoundClip clip in sounds ) {
                sum += clip.probability;
            }
        }

        return sum;
    }

    #region Editor methods

    /// <summary>
    /// Runs in the editor when inspector values change. It also clamps each clip's volume and pause
    /// range.
    /// </summary>
    void OnValidate() {
        radiusMinVolume = Mathf.Max( radiusMinVolume, radiusMaxVolume ); // outer radius can't be smaller than inner radius
        radiusMaxVolume = Mathf.Max( 0, radiusMaxVolume ); // can't be negative

        ValidateSounds( ambientSounds, randomSounds );
    }

    void ValidateSounds( params SoundClip[][] clipArrays ) {
        foreach( SoundClip[] clipArray in clipArrays ) {
            if( clipArray != null ) {
                foreach( SoundClip clip in clipArray ) {
                    clip.Validate();
                }
            }
        }
    }

    /// <summary>
    /// The flag is static and shared by every zone, so this menu item turns drawing on or off for
    /// all zones at once.
    /// </summary>
    [ContextMenu("Toggle draw")]
    void ToggleDraw() {
        drawGizmos = !drawGizmos;
    }

    void OnDrawGizmos() {
        if( drawGizmos ) {
            DrawGizmos();
        }
    }

    /// <summary>
    /// When drawing is off, the radii still show for the selected zone. When it is on, OnDrawGizmos
    /// already draws them, so this method draws nothing.
    /// </summary>
    void OnDrawGizmosSelected() {
        if( !drawGizmos ) {
            DrawGizmos();
        }
    }

    void DrawGizmos() {
        // White marks the outer zero-volume radius; blue marks the inner full-volume one.
        GizmoUtilities.DrawWireSphere( transform.position, radiusMinVolume, Color.white );
        GizmoUtilities.DrawWireSphere( transform.position, radiusMaxVolume, Color.blue );
    }

    #endregion
}
