/*
 * Switches the camera when the player walks into trigger volumes. Every area shares the static
 * list of areas the player is inside, plus the last area entered. Entering an area calls SwitchTo,
 * which gives the controller an interpolation between this area's two handles. The lerp time comes
 * from the neighbor entry for the area just left. When several areas are entered in one frame, a
 * deferred sort makes the smallest by volume the active one. Leaving the active area hands control
 * to the entry at the end of the list.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Camera/Area/Camera Area")]
[RequireComponent(typeof(BoxCollider))]
public class CameraArea : MonoBehaviour {
    public enum PreviewMode {NONE, FLOAT, POSITION}

    [System.Serializable]
    public class Neighbor
    {
        public CameraArea area;
        public float lerpTime = 2;
    }

    public Neighbor[] neighbors = new Neighbor[0];

    public CameraAreaHandle camera1;
    public CameraAreaHandle camera2;

    public PreviewMode previewMode;

    public Vector3 previewPosition = Vector3.zero;
    public float previewFloat;

    private Collider cachedCollider;
    /// <summary>
    /// In the editor this reads the live component; elsewhere it returns the reference cached in
    /// Start, which is null before Start runs.
    /// </summary>
    new public Collider collider
    {
        get
        {
            if (Application.isEditor)
                return base.collider;
            else
                return this.cachedCollider;
        }
    }

    public static CameraArea lastAreaEntered = null;
    /// <summary>
    /// These statics persist across scene loads, so entries whose objects were destroyed compare
    /// equal to null until Start purges them.
    /// </summary>
    public static List<CameraArea> enteredAreas = new List<CameraArea>();
    static float lastFrameEntered = -1;

    void Start(){
        cachedCollider = base.collider;
        if (this.collider) {
            this.collider.isTrigger = true;
            this.gameObject.layer = Globals.IgnoreRaycastLayer;
			
			if(enteredAreas != null){
				// Walking backwards lets RemoveAt run without skipping the element that shifts
				// into the removed slot.
				for(int i = enteredAreas.Count - 1; i >= 0; i--){
					if(enteredAreas[i] == null)
						enteredAreas.RemoveAt(i);
				}
			}
        }
        else
            Debug.LogWarning(string.Format("No collider found on {0}, all areas should have a collider attached", this.gameObject.name));
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == Globals.PlayerLayer) {
            // Guards against adding the same area twice.
            if (enteredAreas.Contains(this))
                return;

            // A second entry in the same frame means the order of the list is arbitrary. A single
            // zero-delay sort is queued, and IsInvoking stops duplicates from being scheduled.
            if (lastFrameEntered == Time.frameCount) {
                if (!IsInvoking("SortAreaList"))
                    Invoke("SortAreaList", 0);
            }
            // Runs before lastAreaEntered is updated, so SwitchTo picks the lerp time of the area
            // being left.
            SwitchTo();
            lastAreaEntered = this;
            lastFrameEntered = Time.frameCount;
            enteredAreas.Add(this);
        }
    }

    void SortAreaList() {
        enteredAreas.Sort(new CameraAreaSizeComparer());
        // The comparer sorts by ascending volume, so after Reverse the smallest area is last. For
        // example, volumes 8, 1 and 27 end up ordered 27, 8, 1.
        enteredAreas.Reverse();

        lastAreaEntered = enteredAreas[enteredAreas.Count - 1]; //lastAreaEntered is the last element in the list
        lastAreaEntered.SwitchTo();
    }

    void OnTriggerExit(Collider other){
        if (other.gameObject.layer == Globals.PlayerLayer) {
            DoOnTriggerExit();
        }
    }

    void DoOnTriggerExit(){
        if (enteredAreas.Contains(this)) {
            enteredAreas.Remove(this);

            // Only the active area hands over the camera; leaving a background area changes
            // nothing visible.
            if (lastAreaEntered == this && enteredAreas.Count > 0) {
                CameraArea newArea = enteredAreas[enteredAreas.Count - 1]; //last element in the list
                newArea.SwitchTo();
                lastAreaEntered = newArea;
            }
        }
        else
            Debug.LogWarning(string.Format("The player left an area ({0}) he didn't enter, this shouldn't be possible", this.name));
    }

    public static void CheckPlayerPosition(Vector3 position){
        foreach(CameraArea ca in enteredAreas){
            if(!ca.collider.bounds.Contains(position)){
                // Deferred because DoOnTriggerExit removes from enteredAreas, which would break
                // this foreach if called directly.
                ca.Invoke("DoOnTriggerExit", 0);
            }
        }
    }

    public void SwitchTo()
    {
        // Stays 0, an instant cut, unless a neighbor matches. If several entries match, the last
        // one wins.
        float lerpTime = 0;

        foreach (Neighbor n in this.neighbors)
        {
            if (n == null || n.area == null)
                continue;

            if (n.area == CameraArea.lastAreaEntered)
                lerpTime = n.lerpTime;
        }

        CameraController.get.SetPrimaryBehaviour(new InterpolatePosition(this.camera1, this.camera1.offset, this.camera2, this.camera2.offset, lerpTime));
    }

    void OnValidate(){
        if (Application.isEditor) {
            collider.isTrigger = true;
            this.gameObject.layer = Globals.IgnoreRaycastLayer;

            // Keeps the preview value in the 0 to 1 range.
            this.previewFloat = Mathf.Clamp01(this.previewFloat);
        }
    }

    [ContextMenu("Create camera handles")]
    void CreateHandles()
    {
        // Each handle is created as a child only if missing, starting at the current camera pose.
        if (this.camera1 == null)
        {
            GameObject go = new GameObject("Camera 1");
            go.transform.parent = this.transform;
            this.camera1 = go.AddComponent(typeof(CameraAreaHandle)) as CameraAreaHandle;
            this.camera1.Init(CameraController.current.transform.position, CameraController.current.transform.rotation, this);
        }
        else
            Debug.Log("Handle for camera 1 already exist");

        if (this.camera2 == null)
        {
            GameObject go = new GameObject("Camera 2");
            go.transform.parent = this.transform;
            this.camera2 = go.AddComponent(typeof(CameraAreaHandle)) as CameraAreaHandle;
            this.camera2.Init(CameraController.current.transform.position, CameraController.current.transform.rotation, this);
        }
        else
            Debug.Log("Handle for camera 2 already exist");
    }

    [ContextMenu("Debug")]
    void DoDebug(){
        Debug.Log(name);
        Debug.Log(CameraArea.lastAreaEntered != null ? CameraArea.lastAreaEntered.name : "No last area");

        foreach (CameraArea area in enteredAreas)
        {
            Debug.Log(area.name, area);
        }
    }

    public class CameraAreaSizeComparer : IComparer<CameraArea> {
        public int Compare(CameraArea x, CameraArea y){
            float sizeX = 0;
            float sizeY = 0;

            // A missing collider counts as zero volume, so such areas sort as the smallest.
            if(x.collider){
                sizeX = Utilities.Volume(x.collider.bounds.size);
            }
            if(y.collider){
                sizeY = Utilities.Volume(y.collider.bounds.size);
            }

            if(sizeX < sizeY)
                return -1;
            if(sizeX > sizeY)
                return 1;
            return 0;
        }
    }
}
