/*
 * A SoundClip with a weight for a random picker and a random pause drawn between initialPauseMin
 * and initialPauseMax.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomSoundClip : SoundClip, IComparable<RandomSoundClip>, IRandomPickerItem {
    public float probability = 1f;
    public float initialPauseMin = 0f;
    public float initialPauseMax = 10f;
    /// <summary>
    /// Drawn once in Init; CompareTo orders clips by this value.
    /// </summary>
    [HideInInspector]
    public float waitTime;

    public override void Init( GameObject gameObject ) {
        base.Init( gameObject );
        waitTime = CalculateWaitTime();
    }

    public float CalculateWaitTime() {
        return UnityEngine.Random.Range( initialPauseMin, initialPauseMax );
    }

    #region IRandomPickerItem

    public float GetProbability() {
        return probability;
    }

    #endregion

    /// <summary>
    /// Keeps the pause range valid. Min is at least 0 and max is at least min, so min -2, max 1
    /// becomes 0 and 1.
    /// </summary>
    public override void Validate() {
        base.Validate();
        initialPauseMin = Mathf.Max( 0f, initialPauseMin );
        initialPauseMax = Mathf.Max( initialPauseMin, initialPauseMax );
    }

    public int CompareTo( RandomSoundClip other ) {
        return waitTime.CompareTo( other.waitTime );
    }
}
