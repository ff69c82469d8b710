/*
 * Marks a cutscene camera pose with its own field of view; two editor context-menu commands copy
 * position and rotation between this object and the object named SceneCamera.
 */
using UnityEngine;


[AddComponentMenu("Camera/Cutscene/Camera Handle")]
public class CameraHandle : MonoBehaviour
{
    public float fov = 47;

    [ContextMenu("Snap handle to View")]
    void SnapToView()
    {
        transform.position = CameraController.sceneCamera.transform.position;
        transform.rotation = CameraController.sceneCamera.transform.rotation;
    }

    [ContextMenu("Snap view to handle")]
    void SnapToHandle()
    {
        CameraController.sceneCamera.transform.position = transform.position;
        CameraController.sceneCamera.transform.rotation = transform.rotation;
    }
}
