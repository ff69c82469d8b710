/*
 * Keeps four face group transforms fixed at the local position, rotation and scale they had when
 * Init ran. Init finds the groups by name under this object and stores their values. LateUpdate
 * then writes those values back every frame. Init must run before the first LateUpdate, or the
 * group references are still null.
 */
using UnityEngine;

[AddComponentMenu("Agents/Copy Facial Groups")]
public class CopyFacialGroups : MonoBehaviour
{
    Transform mouthGroup;
    Transform faceGroup;
    Transform leftEyeGroup;
    Transform rightEyeGroup;
    
    Vector3 mouthPosition;
    Vector3 facePosition;
    Vector3 leftEyePosition;
    Vector3 rightEyePosition;
    Quaternion mouthRotation;
    Quaternion faceRotation;
    Quaternion leftEyeRotation;
    Quaternion rightEyeRotation;
    Vector3 mouthScale;
    Vector3 faceScale;
    Vector3 leftEyeScale;
    Vector3 rightEyeScale;
    
    public void Init()
    {
        
        // Save positions after initialize
        mouthGroup = Utilities.FindTransformByName(transform, "Face_MouthGroup");
        faceGroup = Utilities.FindTransformByName(transform, "Face_FaceGroup");
        leftEyeGroup = Utilities.FindTransformByName(transform, "Face_L_EyeGroup");
        rightEyeGroup = Utilities.FindTransformByName(transform, "Face_R_EyeGroup");
        
        // Missing groups are only logged with the parent's name; the snapshot below still reads
        // from all four.
        if(!mouthGroup)
        {
            Debug.LogError(transform.parent.gameObject.name + ": Could not find Face_MouthGroup", this);
        }
        
        if(!faceGroup)
        {
            Debug.LogError(transform.parent.gameObject.name + ": Could not find Face_FaceGroup", this);
        }
        
        if(!leftEyeGroup)
        {
            Debug.LogError(transform.parent.gameObject.name + ": Could not find Face_L_EyeGroup", this);
        }
        
        if(!rightEyeGroup)
        {
            Debug.LogError(transform.parent.gameObject.name + ": Could not find Face_R_EyeGroup", this);
        }
        
        // Values are local, so they hold relative to each group's parent even when the whole face
        // moves.
        mouthPosition = mouthGroup.localPosition;
        facePosition = faceGroup.localPosition;
        leftEyePosition = leftEyeGroup.localPosition;
        rightEyePosition = rightEyeGroup.localPosition;
        
        mouthRotation = mouthGroup.localRotation;
        faceRotation = faceGroup.localRotation;
        leftEyeRotation = leftEyeGroup.localRotation;
        rightEyeRotation = rightEyeGroup.localRotation;

        mouthScale = mouthGroup.localScale;
        faceScale = faceGroup.localScale;
        leftEyeScale = leftEyeGroup.localScale;
        rightEyeScale = rightEyeGroup.localScale;

    }

    /// <summary>
    /// LateUpdate runs after Unity applies animation each frame. Any animated change to these four
    /// transforms is reset, while their children still animate freely.
    /// </summary>
    void LateUpdate()
    {
        mouthGroup.localPosition = mouthPosition;
        faceGroup.localPosition = facePosition;
        leftEyeGroup.localPosition = leftEyePosition;
        rightEyeGroup.localPosition = rightEyePosition;
        
        mouthGroup.localRotation = mouthRotation;
        faceGroup.localRotation = faceRotation;
        leftEyeGroup.localRotation = leftEyeRotation;
        rightEyeGroup.localRotation = rightEyeRotation;

        mouthGroup.localScale = mouthScale;
        faceGroup.localScale = faceScale;
        leftEyeGroup.localScale = leftEyeScale;
        rightEyeGroup.localScale = rightEyeScale;
    }
}
