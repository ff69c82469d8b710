/*
 * Drives a character's face through Unity's legacy Animation component. AddAnimations fills a
 * table of clip settings keyed by clip name. Play, Blend and their At variants copy a clip into
 * the component only on its first use, start it, record it as its layer's current clip and start
 * any matching sound on that layer's audio slot. Init must come after AddAnimations, because it
 * plays BaseFace and starts the blink and eye loops only when those clips are already in the
 * table. Speak runs a coroutine that turns each character of a text into a mouth-pose crossfade,
 * then calls an optional callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnimationController : MonoBehaviour
{

    // Timings for Random blink behavior 
    const float minTimeBetweenBlink             = 3.0f;
    const float maxTimeBetweenBlink             = 5.0f;
    
    const float likelihoodForDoubleBlink        = 0.2f;
    /// <summary>
    /// Also used as the crossfade duration for every mouth pose, including the return to Closed.
    /// </summary>
    const float articulationTime                = 0.19f; // The time it takes to articulate the sounds

    public float timeBetweenLetters = 0.06f;    // Time between each sound animation (which represents a letter)
    
    /// <summary>
    /// Index 0–4 of the last eye animation played; DoEyeMovement steps away from it so the same
    /// look never repeats twice in a row.
    /// </summary>
    private int lastEyesAnimation;
    
    /// <summary>
    /// Keyed by clip name; a clip is only copied into the Animation component when it is first
    /// played, so this table can hold more clips than the component does.
    /// </summary>
    private Dictionary<string, AUXAnimationState>    animations          = new Dictionary<string, AUXAnimationState>();      // All the available animations (clips)
    /// <summary>
    /// One slot per layer holding the instance ID of the clip most recently started there. Any
    /// state on a layer above 6 makes Play and Blend throw IndexOutOfRangeException.
    /// </summary>
    private int[] playing = new int[7];// layers * mixingDepth

    /// <summary>
    /// Prefix for per-character sounds: with id "npc1", clip "A" first looks for audio named
    /// "npc1@A".
    /// </summary>
    private string id = "";

    /// <summary>
    /// States added with speed 0; Update pins these to their last frame so they act as held poses.
    /// </summary>
    private List<AnimationState> zeroSpeedAnimation = new List<AnimationState>();

    // Parameters for eye movement animations
    private int minTimeBetweenEyes              = 2;
    private int maxTimeBetweenEyes              = 4;

    // Callback
    public delegate void CallBack();
    /// <summary>
    /// Set by each Speak call, replacing any earlier one without calling it. It is cleared after
    /// DoSpeak invokes it once.
    /// </summary>
    private event CallBack speakCallBack;

    /// <summary>
    /// Last mouth pose DoSpeak blended to, so repeated letters don't restart the same pose.
    /// </summary>
    private string  lastSoundAnimation          = "";
    
    /// <summary>
    /// Maps a mixing-transform name to its Transform, or to null when the search failed. A missing
    /// name is therefore searched and warned about only once.
    /// </summary>
    private Hashtable cachedMixingTransforms = new Hashtable();

    /* INITIALIZATION */
    public void Init()
    {
        this.Init (""); // Init called without an ID
    }

    /* INITIALIZATION WITH ID */
    public void Init(string id)
    {

        this.id = id;

        // Clears any states left from earlier use before the new setup.
        animation.Stop();   // Stop all currently animations
        animation.wrapMode = WrapMode.ClampForever;
        animation.playAutomatically = false;

        if(HasAnimation("BaseFace")) {
            Play("BaseFace");
        }

        // If this animationController has blink animation, the start the timers that trigger blink
        if(HasBlinkAnimations()) {
            StartCoroutine("DoBlinking");
        }

       
        if(HasEyeAnimations()) {
            StartCoroutine("DoEyeMovement");
        }
    }

    /// <summary>
    /// Setting normalizedTime to 1 every frame keeps a zero-speed state at the end of its clip
    /// however it was started.
    /// </summary>
    void Update () {
        foreach(AnimationState animation in zeroSpeedAnimation) {
            animation.normalizedTime = 1;    
        }
    }
    /* REGION
       Animation.* wrappers
       This region handle basic stuff like Play, Rewind, Stop ect 
    */
    
    public AnimationState GetState(string animationName)
    {

        // Only warns; the caller still receives null and must check for it.
        if(animation[animationName] == null) {
            Debug.LogWarning("Animation " + animationName + " not found");
        }
        return animation[animationName];
    }

    public void Play(string animationName)
    { 
        this.Play(animationName, PlayMode.StopSameLayer, false);
    }

    public void Play(string animationName, bool loopAnimation)
    {
        this.Play(animationName, PlayMode.StopSameLayer, loopAnimation);
    }

    private void Play(string animationName, PlayMode animationMode, bool loopAnimation) {

        if(animation) {

            // The second operand is only read when IsPlaying returned true, which needs a non-null
            // state, so this cannot dereference null. Replaying a loop that is already running
            // does not restart its sound.
            bool isSoundAnimation = (!IsPlaying (animationName) || animation[animationName].wrapMode != WrapMode.Loop);

            // Before playing animation make sure it's imported from hash table
            this.InsertAnimationFromTable(animationName);
            
            AnimationState state = animation[animationName];
            if(state == null) {
                Debug.LogError("AnimationController does not contain an animation named " + animationName, this);
                return;
            }
            
            // Sets the component's default clip, which currentLength reports.
            animation.clip = this.GetClip(animationName);
            
            // The table's wrap mode is restored on each call, so a loop forced by an earlier call
            // does not carry over.
            state.wrapMode = (loopAnimation == true) ? WrapMode.Loop : animations[animationName].wrapMode;        // If loopAnimation is true then override state.wrapMode
            if(state.wrapMode != WrapMode.Loop) {
                // Rewinding restarts a one-shot from its first frame instead of leaving it clamped
                // at its end.
                animation.Rewind(animationName);
            }
            
            // IsPlaying compares against this, so after a new clip starts on a layer, the previous
            // clip there no longer counts as playing.
            playing[state.layer] = state.clip.GetInstanceID();
            
            animation.Play(animationName, animationMode);
            
            // Play sound (if it exists)
            if(isSoundAnimation)
                PlayAnimationSound (state);

        }else {
            Debug.LogError("GameObject " + this.gameObject.name + " does not have an animation component attached", this);
        }
        
    }
    
    public void PlayAt(string animationName, bool loopAnimation, float position) {
        if (animation)
        {
            Play(animationName, PlayMode.StopSameLayer, loopAnimation);
            
            AnimationState state = animation[animationName];
            if (state != null)
            {
                // Mathf.Repeat wraps into 0–1: position 1.25 becomes 0.25, and -0.25 becomes 0.75.
                state.normalizedTime = Mathf.Repeat(position, 1);
            }
        }
        else
        {
            Debug.LogError("GameObject " + this.gameObject.name + " does not have an animation component attached", this);
        }
    }
    
    public void Blend(string animationName, float blendTime)
    {
        this.Blend(animationName, blendTime, false);
    }
    
    public void Blend(string animationName, float blendTime, bool loopAnimation) {
        
         if(animation) {
            
             // Sound is skipped only when the same animation is already running as a loop, unless
             // its copy is also running.
             bool isSoundAnimation = (!IsPlaying (animationName) || animation[animationName].wrapMode != WrapMode.Loop || (IsPlaying (animationName + "_COPY") && animation[animationName].wrapMode == WrapMode.Loop));
             // A one-shot that is already running can't crossfade into itself, so a second state
             // named with "_COPY" is used; the fade then runs from the old instance into a fresh
             // one.
             bool playingSameAnimation = IsPlaying(animationName) && ( animation[animationName].wrapMode != WrapMode.Loop );
             string animationNameExt = animationName + ( playingSameAnimation ? "_COPY" : "" );
            // Before playing animation make sure it's imported from hash table
            this.InsertAnimationFromTable(animationName, playingSameAnimation);

            AnimationState state = animation[animationNameExt];
            if(state == null) {
                Debug.LogError("AnimationController does not contain an animation named " + animationNameExt, this);
                return;
            }

            animation.clip = this.GetClip(animationName);
            
            // Same wrap-mode rule as Play, applied to whichever of the original and the copy is
            // being started.
            state.wrapMode = (loopAnimation == true) ? WrapMode.Loop : animations[animationName].wrapMode;        // If loopAnimation is true then override state.wrapMode
            if(state.wrapMode != WrapMode.Loop) {
                animation.Rewind(animationNameExt);
            }
            
            playing[state.layer] = state.clip.GetInstanceID();
            
            // CrossFade fades out the other states on the same layer over blendTime seconds while
            // this one fades in.
            animation.CrossFade(animationNameExt, blendTime);
            
            if(isSoundAnimation)
                PlayAnimationSound(state);

        }else {
            Debug.LogWarning("GameObject " + this.gameObject.name + " does not have an animation component attached", this);
        }
    }
    
    public void BlendAt(string animationName, float blendTime, bool loopAnimation, float position) {
        if (animation)
        {
            // Worked out before Blend runs, because Blend starts the animation and IsPlaying would
            // report true afterwards.
            bool playingSameAnimation = IsPlaying(animationName);
            string animationNameExt = animationName + (playingSameAnimation ? "_COPY" : "");
            Blend(animationName, blendTime, loopAnimation);
            
            AnimationState state = animation[animationNameExt];
            if (state != null)
            {
                state.normalizedTime = Mathf.Repeat(position, 1);
            }
        }
        else
        {
            Debug.LogError("GameObject " + this.gameObject.name + " does not have an animation component attached", this);
        }
    }
    
    public void Stop()
    {
        if(animation) {
            animation.Stop();
        }else {
            Debug.LogWarning("GameObject " + this.gameObject.name + " does not have an animation component attached", this);
        }
    }
    

    // Check if animation is playing
    public bool IsPlaying(string animationName)
    {
        AnimationState state = animation[animationName];
        // All three must hold: the state exists, its clip is the one last started on its layer,
        // and it is enabled.
        return state != null && (playing[state.layer] == state.clip.GetInstanceID()) && state.enabled;
    }
    
    // Play sound associated with the animation
    protected void PlayAnimationSound(AnimationState state) {

        // Each layer owns one sound slot, keyed by instance ID plus "L" plus layer (for example
        // "1234L2"); the old sound stops even if no new one is found.
        AudioController.get.StopSound (this.GetInstanceID()+"L"+state.layer);

        // Prefers an audio clip specific to this controller's id, then falls back to one named
        // like the animation; if neither exists, no sound plays.
        if(AssetController.get.HasAudioClip(this.id+"@"+state.name)) {
            AudioController.get.PlaySound (this.GetInstanceID()+"L"+state.layer, this.id + "@" + state.name, (state.wrapMode == WrapMode.Loop));
        
        } else if (AssetController.get.HasAudioClip (state.name)) {

            AudioController.get.PlaySound (this.GetInstanceID()+"L"+state.layer, state.name, (state.wrapMode == WrapMode.Loop));
        }
    }
    

    private void InsertAnimationFromTable(string animationName) {
        this.InsertAnimationFromTable (animationName, false);
    }

    private void InsertAnimationFromTable(string animationName, bool copy) {
        // Make sure that the animation isn't already in the array
        if(animation[animationName + (copy ? "_COPY" : "")] == null) {
            
            if(animations.ContainsKey(animationName)) {

                // Frees disabled states before adding, once the component holds 32 clips.
                if(animation.GetClipCount () >= 32) {
                    this.CleanUpAnimationArray ();
                }
                
                AUXAnimationState layerState = animations[animationName];
                
                // The table is keyed by clip name, so layerState.clip.name equals animationName
                // here.
                animation.AddClip(layerState.clip, layerState.clip.name + (copy ? "_COPY" : ""));
                AnimationState animationState = animation[layerState.clip.name + (copy ? "_COPY" : "")];
                

                animationState.layer        = layerState.layer;
                animationState.speed        = layerState.speed;
                animationState.normalizedTime = layerState.normalizedTime;
                animationState.blendMode    = layerState.blendMode;
                animationState.wrapMode     = layerState.wrapMode;

                foreach(Transform transform in layerState.mixingTransforms) {
                    animationState.AddMixingTransform(transform);
                }

                // Registered here so Update keeps this state pinned on its last frame.
                if(animationState.speed == 0) {
                    zeroSpeedAnimation.Add(animationState);
                }
                
            }else {
                Debug.LogError("GameObject " + this.gameObject.name + " does not contain a animation named " + animationName, this);
            }
        }
    }
    
    /* REGION
       Random blink behavior
    */
    
    private IEnumerator DoBlinking()
    {
        while (true)
        {
            // Float Range includes both ends, so blinks are 3 to 5 seconds apart.
            yield return new WaitForSeconds (UnityEngine.Random.Range(minTimeBetweenBlink, maxTimeBetweenBlink));
            Play("Blink");
            // Waits for the whole blink so the optional second blink starts after the first ends.
            yield return new WaitForSeconds (animation["Blink"].clip.length);
            // About one blink in five becomes a double blink.
            if (UnityEngine.Random.value < likelihoodForDoubleBlink)
            {
                Play("Blink");
                yield return new WaitForSeconds (animation["Blink"].clip.length);
            }
            
        }
    }
    
    /* REGION
       Random Eye movement behavior
    */
    
    private IEnumerator DoEyeMovement()
    {
        while (true)
        {
            // Integer Range excludes its maximum, so this waits 2 or 3 whole seconds.
            yield return new WaitForSeconds (UnityEngine.Random.Range(minTimeBetweenEyes, maxTimeBetweenEyes));
            
            String nextEyeAnimation = "";
            
            // Adding 1–4 mod 5 always lands on a different index: last 3 plus 4 gives 7 % 5 = 2,
            // which is LookSmallDart1.
            lastEyesAnimation = (lastEyesAnimation + UnityEngine.Random.Range(1, 5)) % 5;
            
            // Pick a direction randomly, 
            switch(lastEyesAnimation) {
            case 0:
                nextEyeAnimation = "LookDown";
                break;
            case 1:
                nextEyeAnimation = "LookUp";
                break;
            case 2:
                nextEyeAnimation = "LookSmallDart1";
                break;
            case 3:
                nextEyeAnimation = "LookSmallDart2";
                break;
            case 4:
                nextEyeAnimation = "LookSmallDart3";
                break;
            }
            
            Play(nextEyeAnimation);
            
            yield return new WaitForSeconds(animation[nextEyeAnimation].clip.length);
        }
    }
    
    /* REGION
       Sound animation  stuff
    */
    
    public void Speak(String dialog)
    {
        this.Speak (dialog, null);
    }
    
    public void Speak(String dialog, CallBack callBack) {

        // Does nothing unless all seven mouth poses exist, so a character without them neither
        // speaks nor fires the callback.
        if (this.HasSoundAnimations ()) {
            
            // Started by name so it can be stopped by name; a new Speak cancels the text in
            // progress.
            StopCoroutine ("DoSpeak");
            speakCallBack = callBack;
            StartCoroutine ("DoSpeak", dialog);
        }
    }
    
    public void StopSpeaking() {

        if (this.HasSoundAnimations ()) {
            StopCoroutine ("DoSpeak");
            // The stored callback is not invoked here.
            Blend ("Closed", AnimationController.articulationTime);
            lastSoundAnimation = "";
        }
    }

    private IEnumerator DoSpeak(String dialog) {
        
        while (dialog.Length > 0)
        { // While there are letters to articulate
            // Clears a Closed pose left from a space or an earlier sentence so it doesn't stay
            // blended under the next pose.
            animation.Stop("Closed"); // Make sure the closed pose is reset
            String nextSoundAnimation = GetSoundAnimation(dialog[0]);
            // Skips characters with no pose, a pose equal to the last one, and a pose already
            // running on the mouth layer. "aa" therefore blends once, and for "ma " the poses are
            // M_P, A, then Closed.
            if (nextSoundAnimation != "" && nextSoundAnimation != lastSoundAnimation && GetRunningAnimation(Layer.MOUTH) != nextSoundAnimation)
            { // If there was a valid letter, play associated animation
                Blend(nextSoundAnimation, AnimationController.articulationTime);
                lastSoundAnimation = nextSoundAnimation;
            }
            // Each pass consumes one character, so a text of n characters takes about n ×
            // timeBetweenLetters seconds (0.3 s for 5 at 0.06).
            dialog = dialog.Remove (0, 1); // Remove first letter (we are done articulating it)
            
            yield return new WaitForSeconds(timeBetweenLetters);
        }
        
        Blend("Closed", AnimationController.articulationTime);
        lastSoundAnimation = "";

        // Cleared after the call so one Speak triggers its callback at most once.
        if (speakCallBack != null)
        {
            speakCallBack();
            speakCallBack = null;
        }
    }
    
    private string GetSoundAnimation(char letter)
    {
        // Lower-casing lets capitals map to the same pose; Latin and Cyrillic letters share the
        // poses. Any other character returns "" and leaves the current pose in place.
        switch(char.ToLower(letter))
        {
        case 'a':
        case ('а'):
        case ('я'):
            return "A";
        case 'e':
        case ('е'):
            return "E";
        case 'f'://fv
        case 'в':
            return "F";
        case 'i':
        case 'и':
        case 'й':
            return "I";
        case 'b':
        case 'm':
        case 'p':
        case 'м':
        case 'п':
            return "M_P";
        case 'o':
        case 'о':
        case 'ю':
            return "O";
        case ' ':
            return "Closed";
        }
        return "";
    }

    public float currentLength {
        // Clip length of the last Play or Blend, not adjusted for speed.
        get { return animation.clip.length; }
    }

    public float GetAnimationLength (string animationName) {

        float length = 0.0f;
        AUXAnimationState state = animations.ContainsKey(animationName) ? animations[animationName] : null;

        if (state != null) {
            // Adjusted for speed: a 2 s clip at speed 0.5 lasts 4 s. Speed 0 gives infinity, and a
            // name not in the table gives 0.
            length = state.clip.length / state.speed;
        }
        return length;
    }

    public string GetRunningAnimation (Layer layer) {

        // Returns the first enabled state on the layer in the component's order, or "" when none
        // is enabled.
        foreach(AnimationState state in animation) {
            if (state.layer == (int)layer && state.enabled) {
                return state.clip.name;
            }
        }
        return "";
    }
    
    /* REGION
       Utility functions
    */
    
    public bool HasAnimation(string clipName)
    {
        // Checks the settings table, not the component, so it is true even for clips not yet
        // played.
        return animations.ContainsKey(clipName);
    }
    
    public bool HasBlinkAnimations()
    {
        return this.HasAnimation("Blink");
    }
    
    public bool HasEyeAnimations()
    {
        return this.HasAnimation("LookDown")
            && this.HasAnimation("LookUp")
                && this.HasAnimation("LookSmallDart1")
                && this.HasAnimation("LookSmallDart2")
                && this.HasAnimation("LookSmallDart3");
    }
    
    public bool HasSoundAnimations()
    {
        return this.HasAnimation("Closed")
            && this.HasAnimation("A")
                && this.HasAnimation("E")
                && this.HasAnimation("F")
                && this.HasAnimation("I")
                && this.HasAnimation("M_P")
                && this.HasAnimation("O");
    }

    public AnimationClip GetClip(string clipName) {
        if(animations.ContainsKey(clipName)) {
            return(animations[clipName].clip);
        }
        Debug.LogError("AnimationController on " + this.gameObject.name + " does not contain a clip name " + clipName, this);
        return(null);
    }

    
    /// <summary>
    /// One collection's clips share its settings and a single mixingTransforms array. Blank names
    /// leave a null entry in that array.
    /// </summary>
    public void AddAnimations(AnimationCollection c) {
        Transform[] mixingTransforms = new Transform[c.mixingTransforms.Length];
        for(int i = 0; i < c.mixingTransforms.Length; i++) {
            // does not exist in cache yet
            String key = c.mixingTransforms[i];
            
            if(!cachedMixingTransforms.ContainsKey(key) && key.Replace(" ", "") != "")
            {
                cachedMixingTransforms[key] = Utilities.FindTransformByName(transform, key);
                                
                if (cachedMixingTransforms[key] == null)
                {
                    Debug.LogWarning("Could not find transform named: " + key + " in hierachy", this);
                }
            }
            
            mixingTransforms[i] = cachedMixingTransforms[key] as Transform;
        }
        
        foreach(AnimationClip clip in c.animations) {
            if(clip != null) {
                // On duplicate names the first clip added is kept.
                if(!HasAnimation(clip.name)) {
                    animations.Add(clip.name, new AUXAnimationState(c.wrapMode, c.speed, c.normalizedTime, (int)c.layer, clip, c.blendMode, mixingTransforms));
                }else {
                    Debug.LogWarning("A animation clip with name: " + clip.name + " already added to controller");
                }
            }
        }
    }

    private void CleanUpAnimationArray() {

        List<AnimationState> waitingForRemoval = new List<AnimationState> ();
        // The first state in the component is never removed, even when disabled.
        bool isFirstState = true;
        foreach(AnimationState state in animation) {
            
            if (!state.enabled && !isFirstState) {    
                waitingForRemoval.Add (state);
            }
            isFirstState = false;
            
        }
        // Removal happens after the loop, since the component can't be modified while it is being
        // enumerated.
        foreach(AnimationState state in waitingForRemoval) {
            animation.RemoveClip (state.clip);
            if(state.speed == 0) {
                zeroSpeedAnimation.Remove(state);
            }
        }
    }
    
    #region DEBUG
    
    /// <summary>
    /// Inspector menu items that log the component's states and the settings table.
    /// </summary>
    [ContextMenu("Print Running Animations")]
    private void PrintRunningAnimation() {
        var animationNames = "Animations playing \n";
        foreach(AnimationState state in animation) {
            if(state.enabled) {
                animationNames += string.Format("{0} [{5}] wrapMode is {1}, layer is {2}, blendMode is {3}, weight is {4}, normalizedTime is {6}, , speed is {7}\n",
                                                (state.name+":").PadRight(25),
                                                state.wrapMode,
                                                state.layer,
                                                state.blendMode,
                                                state.weight,
                                                (state.enabled ? "Running" : "Stopped"),
                                                state.normalizedTime,
                                                state.speed);
            }
        }
        Debug.Log(animationNames);
    }
    [ContextMenu("Print Animation Array")]
    private void PrintAnimationArray() {
        var animationNames = "Animations in animation array \n";
        foreach(AnimationState state in animation) {
            animationNames += string.Format("{0} [{5}] wrapMode is {1}, layer is {2}, blendMode is {3}, weight is {4}, normalizedTime is {6}, , speed is {7}\n",
                                            (state.name+":").PadRight(25),
                                            state.wrapMode,
                                            state.layer,
                                            state.blendMode,
                                            state.weight,
                                            (state.enabled ? "Running" : "Stopped"),
                                            state.normalizedTime,
                                            state.speed);
        }
        Debug.Log(animationNames);    
    }

    [ContextMenu("Print Animation Table")]
    private void PrintAnimationTable() {
        var animationNames = "Animations in animation table \n";
        foreach(KeyValuePair<string, AUXAnimationState> state in animations) {
            animationNames += (state.Key+":").PadRight(35) + state.Value + "\n";
        }
        Debug.Log(animationNames);    
    }

    private void FullAnimationDebug() {
        PrintAnimationArray ();
        PrintAnimationTable ();
    }
    
    #endregion
    
}
