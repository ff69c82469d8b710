using UnityEngine;

[AddComponentMenu("Agents/Copy Facial Groups")]
public class CopyFacialGroups : MonoBehaviour
{
    Transform mouthGroup;
    Transform faceGroup;
    Transform leftEyeGroup;
    Transform rightEyeGroup;
    
    Vector3 pos1;
    Vector3 pos2;
    Vector3 pos3;
    Vector3 pos4;
    Quaternion rot1;
    Quaternion rot2;
    Quaternion rot3;
    Quaternion rot4;
    Vector3 sca1;
    Vector3 sca2;
    Vector3 sca3;
    Vector3 sca4;
    
    public void Init()
    {
        
        // Save positions after initialize
        mouthGroup = Utilities.FindTransformByName(transform, "Face_MouthGroup");
        faceGroup = Utilities.FindTransformByName(transform, "Face_FaceGroup");
        leftEyeGroup = Utilities.FindTransformByName(transform, "Face_L_EyeGroup");
        rightEyeGroup = Utilities.FindTransformByName(transform, "Face_R_EyeGroup");
        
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
        
        pos1 = mouthGroup.localPosition;
        pos2 = faceGroup.localPosition;
        pos3 = leftEyeGroup.localPosition;
        pos4 = rightEyeGroup.localPosition;
        
        rot1 = mouthGroup.localRotation;
        rot2 = faceGroup.localRotation;
        rot3 = leftEyeGroup.localRotation;
        rot4 = rightEyeGroup.localRotation;

        sca1 = mouthGroup.localScale;
        sca2 = faceGroup.localScale;
        sca3 = leftEyeGroup.localScale;
        sca4 = rightEyeGroup.localScale;

    }

    void LateUpdate()
    {
        mouthGroup.localPosition = pos1;
        faceGroup.localPosition = pos2;
        leftEyeGroup.localPosition = pos3;
        rightEyeGroup.localPosition = pos4;
        
        mouthGroup.localRotation = rot1;
        faceGroup.localRotation = rot2;
        leftEyeGroup.localRotation = rot3;
        rightEyeGroup.localRotation = rot4;

        mouthGroup.localScale = sca1;
        faceGroup.localScale = sca2;
        leftEyeGroup.localScale = sca3;
        rightEyeGroup.localScale = sca4;
    }
}
