using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Camera/Area/Camera Area Handle")]
public class CameraAreaHandle : MonoBehaviour {
    public CameraArea area;

    public float fov    = 47.0f;
    public Vector3 offset = Vector3.zero;

    public bool locked = true;
    [HideInInspector]
    new public Vector3 position = Vector3.zero;
    [HideInInspector]
    new public Quaternion rotation = Quaternion.identity;

    //set the position and rotation without activating the code in Update
    public void Init(Vector3 position, Quaternion rotation, CameraArea area){
        this.area = area;

        Vector3 newPosition = position;
        this.transform.position = newPosition;
        this.position = newPosition;

        Quaternion newRotation = rotation;
        this.transform.rotation = newRotation;
        this.rotation = newRotation;
    }

    void Awake(){
        //this script is only useful in the editor to create the camera area in the editor,
        //so disable this script in the game to save memory and CPU
        if (!Application.isEditor)
            enabled = false;
    }

    void Update(){
        if (locked) {
            this.transform.position = position;
            this.transform.rotation = rotation;
        }
        else {
            this.position = this.transform.position;
            this.rotation = this.transform.rotation;
        }
    }

    [ContextMenu("Snap handle to view")]
    protected void SnapToView(){
        Vector3 newPosition = CameraController.sceneCamera.transform.position;
        this.position = newPosition;
        this.transform.position = newPosition;

        Quaternion newRotation = CameraController.sceneCamera.transform.rotation;
        this.rotation = newRotation;
        this.transform.rotation = newRotation;
    }

    [ContextMenu("Snap offset to heightMesh")]
    protected void SnapOffsetToHeightMesh(){
        if(HeightFinder.get.HasMesh()){
            HeightMesh mesh = HeightFinder.get.GetMesh();

            Vector3 hit;

            //ray is cast from the postition of the game object (assuming 0,0,0 offset, so we don't need to take it into account. 
            //this will give us the actual position of the camera so the next time it updates it will lock itself onto offset - game object position
            //giving it the position it's supposed to have
            Ray ray = new Ray(this.transform.position, this.transform.forward);

            if (mesh.GetPointFromRay(ray, out hit)) {
                this.offset = hit - this.transform.position;
            }
        }
    }

    [ContextMenu("Snap offset.y to heightMesh")]
    protected void SnapOffsetYToHeightMesh(){
        if(HeightFinder.get.HasMesh()){
            HeightMesh mesh = HeightFinder.get.GetMesh();

            Vector3 hit;

            //ray is cast from the postition of the game object (assuming 0,0,0 offset, so we don't need to take it into account. 
            //this will give us the actual position of the camera so the next time it updates it will lock itself onto offset - game object position
            //giving it the position it's supposed to have
            //we also offset it up 1000, in case the player is under the mesh
            Ray ray = new Ray(this.transform.position + offset + Vector3.up * 1000, Vector3.down);

            if (mesh.GetPointFromRay(ray, out hit)) {
                this.offset.y = (hit - this.transform.position).y;
            }
        }
    }
}
