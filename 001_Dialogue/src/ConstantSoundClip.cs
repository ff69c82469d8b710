/*
 * A SoundClip whose audio source is set to loop as soon as Init creates it.
 */
using System;
using UnityEngine;

[Serializable]
public class ConstantSoundClip : SoundClip {
    public override void Init( GameObject gameObject ) {
        base.Init( gameObject );
        if( audio != null ) {
            audio.loop = true;
        }
    }
}
