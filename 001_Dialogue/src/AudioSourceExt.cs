/*
 * Adds an AudioSource in Awake, copies these inspector values into it once, and starts it when
 * playOnAwake is set. After that only volume keeps following this component, and it is reapplied
 * every frame.
 */
using UnityEngine;

public class AudioSourceExt : MonoBehaviour
{
    public AudioClip audioClip;
    public bool playOnAwake = true;
    public bool loop = false;
    public float volume = 1f;
    public float pitch = 1f;
    public float minVolume = 0f;
    public float maxVolume = 1f;
    public float rolloffFactor = 1f;
    protected AudioSource source;

    void Awake() {
        source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        source.clip = audioClip;
        source.playOnAwake = playOnAwake;
        source.loop = loop;
        source.volume = volume;
        source.pitch = pitch;
        source.minVolume = minVolume;
        source.maxVolume = maxVolume;
        source.rolloffFactor = rolloffFactor;
        if (playOnAwake) source.Play();
    }

    void Update() {
        source.volume = volume;
    }
}
