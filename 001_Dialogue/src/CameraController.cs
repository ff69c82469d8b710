/*
 * Drives three depth-layered cameras (close, middle and far) as one camera, keeping their field of
 * view, aspect and viewport rect in step and letterboxing or pillarboxing the picture to a fixed
 * aspect mode. Each LateUpdate in play mode runs the secondary behaviour if one is set, otherwise
 * the primary one, unless cutscene is true. It then saves that pose and applies the queued effects
 * on top, and OnPostRender puts the saved pose back so next frame's behaviours start from the pose
 * without effects. It also places the camera by clamped spherical coordinates, runs the fade
 * colour that CameraModifier draws, and saves or loads camera areas and behaviours through the
 * IStorable properties. One instance is found lazily through @get, and Awake disables any
 * duplicate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;



// primary: should generally not be changed, can somewhat be combined with secondary
// secondary: used for cutscenes etc



[ExecuteInEditMode]
public class CameraController : MonoBehaviour, IStorable
{
    private static CameraController instance;
    
    //Settings
    public AspectMode aspectMode;
    public float fov;
    public Camera closeCamera;
    public Camera middleCamera;
    public Camera farCamera;
    public Camera blackCamera;
    /// <summary>
    /// Depth span of each layer; OnValidate chains them so each layer's near plane sits at the
    /// previous layer's far plane.
    /// </summary>
    public float sizeClose;
    public float sizeMiddle;
    public float sizeFar;
    
    /// <summary>
    /// Spherical offset used by CutToSpherical(target); ClampSpherical keeps each value within its
    /// min and max, and the values present at Init become the targets of ResetSpherical.
    /// </summary>
    public float distance;
    public float minDistance;
    public float maxDistance;
    public float zenith;
    public float minZenith;
    public float maxZenith;
    public float azimuth;
    public float minAzimuth;
    public float maxAzimuth;
    /// <summary>
    /// Captured once in Init, so edits made before Init define what ResetSpherical returns to.
    /// </summary>
    private float startDistance;
    private float startZenith;
    private float startAzimuth;
    
    /// <summary>
    /// While true, LateUpdate runs neither behaviour, but effects are still applied.
    /// </summary>
    public bool cutscene;
    //
    
    //camera behaviours
    protected CameraBehaviour primaryBehaviour;
    /// <summary>
    /// When both behaviours are set, only the secondary one runs each frame; the primary one
    /// resumes once the secondary is cleared.
    /// </summary>
    protected CameraBehaviour secondaryBehaviour;
    /// <summary>
    /// Applied in list order every play-mode frame and removed once they report isExpired.
    /// </summary>
    private List<CameraEffect> effects = new List<CameraEffect>();

    /// <summary>
    /// Pose after the behaviour ran but before effects, written back in OnPostRender so effect
    /// offsets never build up across frames.
    /// </summary>
    private Vector3 positionBeforeEffects;
    private Quaternion rotationBeforeEffects;
    private float fieldOfViewBeforeEffects;
    //

    //cached values
    private AudioListener cachedAudioListener;
    private Transform _cachedTransform;
    /// <summary>
    /// Compared each frame on web player platforms to catch fullscreen toggles, which get no resize
    /// callback.
    /// </summary>
    private bool lastFullscreen = false;
    private DateTime lastCall;
    //
	
	//fade to black	
	private bool _drawFade;
	/// <summary>
	/// Only the RGB channels come from FadeOut; the alpha is driven by the fade coroutines, and
	/// CameraModifier reads the whole colour.
	/// </summary>
	private Color _fadeColor;
    //

    #region Properties

    /// <summary>
    /// Returns the camera controller. Logs an error if not found.
    /// </summary>
    public static CameraController @get
    {
        get
        {
            if (CameraController.instance == null)
            {
                // Used when something asks for the controller before its Awake has registered it;
                // Init runs here so the cached transform and aspect are ready on first use.
                CameraController.instance = FindObjectOfType( typeof( CameraController ) ) as CameraController;

                if (CameraController.instance == null)
                {
                    // The accessor then returns null, so callers such as CameraModifier and
                    // Local-related code receive null.
                    Debug.LogError(string.Format( "No camera controller found in scene" ) );
                }
                else
                {
                    instance.Init();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // A second controller destroys its own object and disables its listener and itself at
        // once, because Destroy only takes effect at the end of the frame and it would otherwise
        // still update this frame.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            ((AudioListener)GetComponent(typeof(AudioListener))).enabled = false;
            enabled = false;

            return;
        }

        instance = this;
        instance.Init();
    }

    /// <summary>
    /// Returns to a state with no cutscene, no behaviours and no effects; ClearEffects calls Done
    /// on each effect whose initialized flag is set.
    /// </summary>
    public void Clear()
    {
        cutscene = false;
        primaryBehaviour = null;
        secondaryBehaviour = null;
        ClearEffects();
    }

    /// <summary>
    /// The transform must be cached first, since position, rotation and the spherical cuts all go
    /// through cachedTransform.
    /// </summary>
    private void Init()
    {
        cachedTransform = transform;
        // Outside the editor, the black camera's background is forced to black.
        if (!Application.isEditor)
        {
            blackCamera.backgroundColor = Color.black;
        }
        EnforceAspect();
        startDistance = distance;
        startZenith = zenith;
        startAzimuth = azimuth;
    }

    static public Camera sceneCamera
    {
        get
        {
            Camera sceneCam = null;
            // Looks up the object named "SceneCamera"; the result is null when no such object
            // exists or it has no Camera.
            GameObject sceneCamGO = GameObject.Find("SceneCamera");
            if (sceneCamGO)
            {
                sceneCam = sceneCamGO.GetComponent(typeof(Camera)) as Camera;
            }
            return sceneCam;
        }
    }

    /// <summary>
    /// Returns the current camera
    /// </summary>
    static public Camera current
    {
        get
        {
            // Camera.current is only set while a camera is rendering, so at other times this falls
            // back to Camera.main.
            if (Camera.current != null)
            {
                return Camera.current;
            }
            if (Application.isEditor)
            {
                Debug.LogWarning("Camera.current was null. Probably due to the upgrade to 2.5. Returning Camera.main instead");
            }
            return main;
        }
    }

    /// <summary>
    /// Returns cameras main camera
    /// </summary>
    static public Camera main
    {
        get
        {
            return Camera.main;
        }
    }

    /// <summary>
    /// Cached transform of the camera
    /// </summary>
    public Transform cachedTransform
    {
        get { return _cachedTransform; }

        private set { _cachedTransform = value; }
    }

    /// <summary>
    /// Position of the camera
    /// </summary>
    public Vector3 position
    {
        get { return cachedTransform.position; }

        set
        {
            cachedTransform.position = value;
        }
    }

    /// <summary>
    /// Direction of the camera
    /// </summary>
    public Quaternion rotation
    {
        get { return cachedTransform.rotation; }

        set
        {
            cachedTransform.rotation = value;
        }
    }

    /// <summary>
    /// Field of view of the camera in degrees
    /// </summary>
    public float fieldOfView
    {
        // Read from the close camera only, but the setter writes all three so the layers never
        // disagree.
        get { return closeCamera.fieldOfView; }

        set
        {
            farCamera.fieldOfView = value;
            middleCamera.fieldOfView = value;
            closeCamera.fieldOfView = value;
        }
    }

    public float screenWidth
    {
        get
        {
            return screenRect.width;
        }
    }

    public float screenHeight
    {
        get
        {
            return screenRect.height;
        }
    }

    public Rect screenRect
    {
        get
        {
            // Converts the normalized viewport rect to pixels, flooring the min edges and ceiling
            // the max edges so partly covered pixels count; e.g. at 1920 wide, x from 0.125 to
            // 0.875 gives 240 to 1680.
            Rect r = rect;
            r.xMin = Mathf.Floor(r.xMin * Screen.width);
            r.xMax = Mathf.Ceil(r.xMax * Screen.width);
            r.yMin = Mathf.Floor(r.yMin * Screen.height);
            r.yMax = Mathf.Ceil(r.yMax * Screen.height);
            return r;
        }
    }

    public Rect normalizedScreenRect
    {
        get
        {
            // Same pixel size as screenRect but moved to the origin.
            Rect r = screenRect;
            r.x = 0;
            r.y = 0;
            return r;
        }
    }

    /// <summary>
    /// Audio Listener currently attached to camera
    /// </summary>
    public AudioListener audioListener
    {
        get { return cachedAudioListener; }
    }

    /// <summary>
    /// Aspect ratio of the camera
    /// </summary>
    public float aspect
    {
        get { return closeCamera.aspect; }

        // Private so the aspect only changes through EnforceAspect and ResetAspect.
        private set
        {
            farCamera.aspect = value;
            middleCamera.aspect = value;
            closeCamera.aspect = value;
        }
    }

    /// <summary>
    /// The area of the screen the camera should render too.
    /// This also impacts the aspect ratio
    /// </summary>
    public Rect rect
    {
        get { return closeCamera.rect; }

        private set
        {
            farCamera.rect = value;
            middleCamera.rect = value;
            closeCamera.rect = value;
        }
    }

    /// <summary>
    /// The forward vector of the camera
    /// </summary>
    public Vector3 forward
    {
        get { return cachedTransform.forward; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Makes the camera look at the specified position
    /// </summary>
    public void LookAt(Vector3 position)
    {
        cachedTransform.LookAt(position);
    }

    /// <summary>
    /// Resets the camera settings
    /// </summary>
    private void Reset()
    {
        // Unity calls Reset in the editor when the component is added or reset from the inspector.
        fieldOfView = 47f;
    }

    private void ResetAspect()
    {
        // Restores the full viewport and lets each camera derive its aspect from it again, which
        // EnforceAspect relies on before it applies a mode.
        rect = new Rect(0, 0, 1, 1);
        closeCamera.ResetAspect();
        middleCamera.ResetAspect();
        farCamera.ResetAspect();
    }

    private void LateUpdate()
    {
        // Because of ExecuteInEditMode this also runs outside play mode, and the Game view can be
        // resized at any time, so the aspect is enforced every frame in the editor.
        if (Application.isEditor)
        {
            EnforceAspect();
        }

        // switching between windowed and fullscreen mode does not call onWindowResize(), so check who changes every frame instead
        if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (lastFullscreen != Screen.fullScreen)
            {
                EnforceAspect();
                lastFullscreen = Screen.fullScreen;
            }
        }

        // Behaviours and effects only run in play mode, even though the component also updates in
        // edit mode.
        if (Application.isPlaying)
        {
            //Do not execute camera behaviours in cutscenes
            if (!cutscene)
            {
                if (secondaryBehaviour != null)
                {
                    secondaryBehaviour.Execute(this);
                }
                else if (primaryBehaviour != null)
                {
                    primaryBehaviour.Execute(this);
                }
            }

            //Save the original position and use it for the effects
            //The effects work from the primary behaviour and add extra stuff on top.
            //The position after effects should not be used to calculate the original position of the camera
            positionBeforeEffects = position;
            rotationBeforeEffects = rotation;
            fieldOfViewBeforeEffects = fieldOfView;

            // Expired effects are gathered first and removed after the loop, since removing from
            // effects while enumerating it would throw.
            List<CameraEffect> completedEffects = new List<CameraEffect>();

            foreach (CameraEffect effect in effects)
            {
                effect.Apply(this);

                if (effect.isExpired)
                {
                    completedEffects.Add(effect);
                }
            }

            foreach (CameraEffect effect in completedEffects)
            {
                // Done runs before removal so the effect can finish with the camera before it is
                // dropped.
                effect.Done(this);
                effects.Remove(effect);
            }
        }
    }

    private void OnPostRender()
    {
        //Reset the position after rendering because otherwise the behaviours might access the wrong position
        position = positionBeforeEffects;
        rotation = rotationBeforeEffects;
        fieldOfView = fieldOfViewBeforeEffects;
    }

    public void SetResolution(Resolution r)
    {
        // Keeps the current fullscreen state.
        SetResolution(r, Screen.fullScreen);
    }

    public void SetResolution(Resolution r, bool fullscreen)
    {
        Screen.SetResolution(r.width, r.height, fullscreen, r.refreshRate);
        // The letterbox depends on Screen.width and Screen.height, so it is recomputed after the
        // resolution request.
        EnforceAspect();
    }

    public Resolution[] GetResolutions()
    {
        return Screen.resolutions;
    }

    private void EnforceAspect()
    {
        // Each mode starts from the full viewport; FREE and unsupported modes keep it unchanged.
        ResetAspect();

        switch (aspectMode)
        {
            case AspectMode.FREE: //Render on whole viewport
                break;
            case AspectMode.NORMAL: //4:3 aspect ratio
                aspect = 1.3333334f;

                // The 0.001 tolerance leaves screens already at the target ratio unchanged; e.g.
                // 1920x1080 (1.778) is wider than 4:3, so newWidth = 1080 * 1.3333 = 1440, offset
                // = (1920 - 1440) / 1920 = 0.25, and the rect spans x 0.125 to 0.875, with bars
                // left and right.
                if (((Screen.width) / (Screen.height * 1f)) > (aspect + 0.001f)) //Wider than 4:3
                {
                    float newWidth = Screen.height * (aspect);
                    float offset = (Screen.width - newWidth) / (Screen.width);
                    rect = new Rect(offset / 2, 0, 1 - offset, 1);
                }
                else if (((Screen.width) / (Screen.height * 1f)) < (aspect - 0.001f)) //Narrower than 4:3
                {
                    float newHeight = Screen.width / aspect;
                    float offset = (Screen.height - newHeight) / (Screen.height);
                    rect = new Rect(0, offset / 2, 1, 1 - offset);
                }

                break;
            case AspectMode.WIDE: //16:9 aspect ratio
                aspect = 1.7777778f;
                if (((Screen.width) / (Screen.height * 1f)) > (aspect + 0.001f)) //Wider than 16:9
                {
                    float newWidth = Screen.height * (aspect);
                    float offset = (Screen.width - newWidth) / (Screen.width);
                    rect = new Rect(offset / 2, 0, 1 - offset, 1);
                }
                else if (((Screen.width) / (Screen.height * 1f)) < (aspect - 0.001f)) //Narrower than 16:9
                {
                    // Example at 1024x768 (1.333): newHeight = 1024 / 1.7778 = 576, offset = (768
                    // - 576) / 768 = 0.25, and the rect spans y 0.125 to 0.875, with bars above
                    // and below.
                    float newHeight = Screen.width / aspect;
                    float offset = (Screen.height - newHeight) / (Screen.height);
                    rect = new Rect(0, offset / 2, 1, 1 - offset);
                }

                break;
            case AspectMode.THREE_TWO: //3:2 aspect ratio
                aspect = 1.5f;
                if (((Screen.width) / (Screen.height * 1f)) > (aspect + 0.001f)) //Wider than 3:2
                {
                    float newWidth = Screen.height * (aspect);
                    float offset = (Screen.width - newWidth) / (Screen.width);
                    rect = new Rect(offset / 2, 0, 1 - offset, 1);
                }
                else if (((Screen.width) / (Screen.height * 1f)) < (aspect - 0.001f)) //Narrower than 3:2
                {
                    float newHeight = Screen.width / aspect;
                    float offset = (Screen.height - newHeight) / (Screen.height);
                    rect = new Rect(0, offset / 2, 1, 1 - offset);
                }

                break;
            default:
                Debug.LogWarning(string.Format("Aspect mode not supported ({0})", aspectMode));
                break;
        }
    }
    
    [Obsolete("use the screenRect property instead")]
    public Rect GetScreenArea()
    {
        // Computes exactly the same pixel rect as screenRect.
        Rect r = rect;
        r.xMin = Mathf.Floor(r.xMin * Screen.width);
        r.xMax = Mathf.Ceil(r.xMax * Screen.width);
        r.yMin = Mathf.Floor(r.yMin * Screen.height);
        r.yMax = Mathf.Ceil(r.yMax * Screen.height);
        return r;
    }

    #region Jumpcuts

    /// <summary>
    /// Instantly moves the camera to the specified position, keeping the current rotation
    /// </summary>
    public void CutTo(Vector3 position, float fov)
    {
        // Every CutTo overload ends in the three-argument version, which sets the transform and
        // all three cameras' field of view at once.
        CutTo(position, rotation, fov);
    }

    /// <summary>
    /// Instantly moves the camera to the specified position
    /// </summary>
    public void CutTo(Vector3 position, Quaternion rotation)
    {
        CutTo(position, rotation, fieldOfView);
    }

    /// <summary>
    /// Instantly moves the camera to the specified position, rotation and field of view
    /// </summary>
    public void CutTo(Vector3 position, Quaternion rotation, float fov)
    {
        cachedTransform.position = position;
        cachedTransform.rotation = rotation;
        fieldOfView = fov;
    }

    /// <summary>
    /// Moves the camera to the specified spot using spherical coordinates
    /// </summary>
    public void CutToSpherical(Vector3 target)
    {
        // Clamping writes back into the distance, zenith and azimuth fields, so out-of-range
        // values are corrected for later calls too; the camera is then offset from target by
        // Utilities.SphericalToVector3 and turned to face it.
        ClampSpherical();
        cachedTransform.position = target + Utilities.SphericalToVector3(distance, zenith, azimuth);
        cachedTransform.LookAt(target);
    }

    /// <summary>
    /// Moves the camera to the specified spot using spherical coordinates
    /// </summary>
    public void CutToSpherical(Vector3 target, float distance, float zenith, float azimuth)
    {
        //Note: do not clamp spehrical values in this function, as it would override the camera controller values
        cachedTransform.position = target + Utilities.SphericalToVector3(distance, zenith, azimuth);
        // Faces the target after moving, so the view points at it from the new offset.
        cachedTransform.LookAt(target);
    }

    private void ClampSpherical()
    {
        // Also runs from OnValidate, so inspector edits outside the limits snap back into range.
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        zenith = Mathf.Clamp(zenith, minZenith, maxZenith);
        azimuth = Mathf.Clamp(azimuth, minAzimuth, maxAzimuth);
    }
    #endregion

    /// <summary>
    /// Resets the spherical camera settings to the values it started with
    /// </summary>
    public void ResetSpherical()
    {
        // Values are not clamped here; the next CutToSpherical(target) clamps them.
        distance = startDistance;
        zenith = startZenith;
        azimuth = startAzimuth;
    }

    /// <summary>
    /// Allows a preview of the specified position, rotation and field of view in the top left of the screen
    /// Also known as Picture in Picture
    /// </summary>
    public void Preview(Vector3 position, Quaternion rotation, float fov)
    {
        // Defaults to a 200 pixel wide preview placed 20 pixels in on each axis.
        Preview(position, rotation, fov, new Vector2(20, 20), 200);
    }

    /// <summary>
    /// Allows a preview of the specified position, rotation and field of view on a specified position on the screen and with a specified width (height is based on using this aspect)
    /// Also known as Picture in Picture
    /// </summary>
    public void Preview(Vector3 position, Quaternion rotation, float fov, Vector2 screenPosition, float width)
    {
        //Save the current position, rotation and fov
        Vector3 camPosition = transform.position;
        Quaternion camRotation = transform.rotation;
        float camFov = fieldOfView;
        Rect oldRect = rect;

        //Set the new position, rotation and fov
        transform.position = position;
        transform.rotation = rotation;
        fieldOfView = fov;
        // Pixel values are divided by the screen size to get viewport units, and the height is
        // width / aspect so the preview keeps the camera's shape; e.g. 200 px at 16:9 gives 112.5
        // px of height.
        rect = new Rect(screenPosition.x / Screen.width, screenPosition.y / Screen.height, width / Screen.width, (width / aspect) / Screen.height);

        //Render the camera
        farCamera.Render();
        middleCamera.Render();
        closeCamera.Render();

        //Reset the position, rotation and fov
        transform.position = camPosition;
        transform.rotation = camRotation;
        fieldOfView = camFov;
        rect = oldRect;
    }

    #region Camera Behaviour

    public void SetPrimaryBehaviour(CameraBehaviour behaviour)
    {
        primaryBehaviour = behaviour;
    }

    public void ClearPrimaryBehaviour()
    {
        primaryBehaviour = null;
    }

    public void SetSecondaryBehaviour(CameraBehaviour behaviour)
    {
        secondaryBehaviour = behaviour;
    }

    public void ClearSecondaryBehaviour()
    {
        secondaryBehaviour = null;
    }
    #endregion

    #region Camera Effects

    public void AddEffect(CameraEffect effect, float time)
    {
        // The duration is stored on the effect before queuing; application starts from the next
        // play-mode LateUpdate.
        effect.time = time;
        effects.Add(effect);
    }

    public void ClearEffects()
    {
        foreach (CameraEffect effect in effects)
        {
            // Done is only called for effects whose initialized flag is set; all of them are then
            // dropped.
            if (effect.initialized)
            {
                effect.Done(this);
            }
        }

        effects.Clear();
    }
    #endregion

    #region Fade in and out

    public bool drawFade
    {
        get { return _drawFade; }
        set { _drawFade = value; }
    }

    public Color fadeColor
    {
        get { return _fadeColor; }
    }

    public void FadeOut()
    {
        // Defaults to a two-second fade to black; the alpha here is ignored because only RGB is
        // copied.
        float fadeTime = 2;
        Color fadeColor = new Color(0, 0, 0, 0);
        FadeOut(fadeTime, fadeColor);
    }

    public void FadeOut(float fadeTime)
    {
        FadeOut(fadeTime, new Color(0, 0, 0, 0));
    }

    public void FadeOut(Color fadeColor)
    {
        FadeOut(2, fadeColor);
    }

    public void FadeOut(float fadeTime, Color fadeColor)
    {
        _fadeColor.r = fadeColor.r;
        _fadeColor.g = fadeColor.g;
        _fadeColor.b = fadeColor.b;

        // Both fades are stopped by name before one starts, so a fade in and a fade out never
        // fight over the alpha; StopCoroutine with a string only stops coroutines started by name,
        // which is why StartCoroutine is called with the name here.
        StopCoroutine("AUXFadeIn");
        StopCoroutine("AUXFadeOut");
        StartCoroutine("AUXFadeOut", fadeTime);
    }

    /// <summary>
    /// Alpha rises linearly from 0 to 1 in real time, so it ignores Time.timeScale; e.g. with
    /// fadeTime 2, alpha is 0.25 after 0.5 s. A fadeTime of zero or less jumps straight to 1.
    /// drawFade stays true afterwards, so the screen stays covered until FadeIn.
    /// </summary>
    IEnumerator AUXFadeOut(float fadeTime)
    {
        drawFade = true;
        float startTime = Time.realtimeSinceStartup;
        _fadeColor.a = 0;

        while (_fadeColor.a < 1)
        {
            _fadeColor.a = fadeTime > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / fadeTime) : 1;
            yield return null;
        }
    }

    public void FadeIn()
    {
        FadeIn(2);
    }

    public void FadeIn(float fadeTime)
    {
        StopCoroutine("AUXFadeIn");
        StopCoroutine("AUXFadeOut");
        StartCoroutine("AUXFadeIn", fadeTime);
    }

    /// <summary>
    /// Starts fully opaque with the RGB of the last FadeOut or SetFade and fades the alpha to 0,
    /// then clears drawFade so CameraModifier stops drawing the overlay.
    /// </summary>
    IEnumerator AUXFadeIn(float fadeTime)
    {
        drawFade = true;
        float startTime = Time.realtimeSinceStartup;
        _fadeColor.a = 1;

        while (_fadeColor.a > 0)
        {
            _fadeColor.a = fadeTime > 0 ? Mathf.Clamp01(1 - ((Time.realtimeSinceStartup - startTime) / fadeTime)) : 0;
            yield return null;
        }

        drawFade = false;
    }

    public void SetFade(Color color)
    {
        // Replaces the whole colour, alpha included, but does not change drawFade, and a running
        // fade overwrites the alpha again on its next step.
        _fadeColor = color;
    }

    #endregion

    #endregion

    /// <summary>
    /// Chains the clip planes from the close camera's near plane: e.g. near 0.3 with sizeClose 10
    /// puts the close far plane and middle near plane at 10.3; sizeMiddle 100 gives 110.3 for the
    /// middle far plane and far near plane; sizeFar 1000 gives a far plane of 1110.3.
    /// </summary>
    private void OnValidate()
    {
        //Update camera effect settings
        if (closeCamera != null && middleCamera != null && farCamera != null)
        {
            //Close
            float closePlane = closeCamera.nearClipPlane + sizeClose;
            middleCamera.nearClipPlane = closePlane;
            closeCamera.farClipPlane = closePlane;

            //Middle
            float middlePlane = middleCamera.nearClipPlane + sizeMiddle;
            farCamera.nearClipPlane = middlePlane;
            middleCamera.farClipPlane = middlePlane;

            //Far
            farCamera.farClipPlane = farCamera.nearClipPlane + sizeFar;

            //Update fov
            fieldOfView = fov;
        }

        //Update camera angles
        ClampSpherical();
    }

    [ContextMenu("TrackPlayer")]
    void TrackPlayer()
    {
        // Context-menu command that replaces the primary behaviour with a FreeTracking built from
        // the current field of view.
        primaryBehaviour = new FreeTracking(fieldOfView);
    }

    #region IStorable implementation

    public string storageID
    {
        // The runtime type name serves as the storage key.
        get { return GetType().ToString(); }
    }

    public Hashtable storageData
    {
        get
        {
            // Entered areas are saved as a count plus one name per index, the last entered area by
            // name, and each behaviour as its type name, with its own data saved separately by
            // SaveBehaviour.
            Hashtable data = new Hashtable();

            if (CameraArea.lastAreaEntered != null)
            {
                data["CameraArea.lastAreaEntered"] = CameraArea.lastAreaEntered.name;
            }

            data["CameraArea.enteredAreas.Count"] = CameraArea.enteredAreas.Count;
            for (int i = 0; i < CameraArea.enteredAreas.Count; i++)
            {
                data["CameraArea.enteredAreas[" + i + "]"] = CameraArea.enteredAreas[i].gameObject.name;
            }

            SaveBehaviour(primaryBehaviour, "primaryBehaviour", ref data);
            SaveBehaviour(secondaryBehaviour, "secondaryBehaviour", ref data);
        
            return data;
        }

        set
        {
            if (value.ContainsKey("CameraArea.lastAreaEntered"))
            {
                // Areas are restored by looking them up by name, so they depend on object names
                // staying the same between saving and loading.
                CameraArea.lastAreaEntered = Utilities.FindComponentByName<CameraArea>((string)value["CameraArea.lastAreaEntered"]);
            }
            else
            {
                CameraArea.lastAreaEntered = null;
            }

            CameraArea.enteredAreas = new List<CameraArea>();
            // The count key must be present; storageDataDefaults supplies 0 for it.
            int count = (int)value["CameraArea.enteredAreas.Count"];
            for (int i = 0; i < count; i++)
            {
                CameraArea.enteredAreas.Add(Utilities.FindComponentByName<CameraArea>((string)value["CameraArea.enteredAreas[" + i + "]"]));
            }

            // A behaviour key missing from the data leaves that slot null after loading.
            primaryBehaviour = LoadBehaviour("primaryBehaviour", value);
            secondaryBehaviour = LoadBehaviour("secondaryBehaviour", value);
        }
    }

    public Hashtable storageDataDefaults
    {
        get
        {
            Hashtable data = new Hashtable();

            data["CameraArea.enteredAreas.Count"] = 0;

            return data;
        }
    }

    private void SaveBehaviour(CameraBehaviour behaviour, string behaviourName, ref Hashtable data)
    {
        if (behaviour != null)
        {
            data[behaviourName] = behaviour.GetType().ToString();

            string currentDirectory = Storage.directory;
            // The storage directory is extended with the slot name while the behaviour saves, so
            // primary and secondary data go to separate places, and it is then set back.
            Storage.directory = Storage.directory + behaviourName;

            Storage.Save(behaviour);

            Storage.directory = currentDirectory;
        }
    }

    private CameraBehaviour LoadBehaviour(string behaviourName, Hashtable value)
    {
        CameraBehaviour behaviour = null;

        if (value.ContainsKey(behaviourName))
        {
            string behaviourType = (string)value[behaviourName];

            try
            {
                // The saved type name is resolved and built with its parameterless constructor; a
                // name that cannot be resolved or built is caught and logged, and the slot stays
                // null.
                Type nodeType = Type.GetType(behaviourType);
                behaviour = (CameraBehaviour)Activator.CreateInstance(nodeType);
            }
            catch (Exception exception)
            {
                Debug.LogWarning("Could not instantiate camera behaviour " + behaviourType + ". Exception:\n" + exception);
            }

            if (behaviour != null)
            {
                string currentDirectory = Storage.directory;
                Storage.directory = Storage.directory + behaviourName;

                Storage.Load(behaviour);

                Storage.directory = currentDirectory;
            }
        }

        return behaviour;
    }

    #endregion
}
