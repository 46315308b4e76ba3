/// <summary>
/// Keeps a handle sphere at a steady place on screen across zoom and lets the user drag it.
/// LateUpdate scales the sphere and places it at origPos times a zoom factor, keeping its stored z.
/// A drag moves it with the mouse while CameraControl.isDragInProgress holds the camera still, and
/// release stores the new place in zoom-independent units.
/// </summary>
[System.Serializable]
public class SphereControl : UnityEngine.MonoBehaviour {
    private UnityEngine.Transform myTransform;
    private UnityEngine.Camera myCamera;
    private UnityEngine.Quaternion origRotation;
    private UnityEngine.Vector3 screenSpace;
    private UnityEngine.Vector3 offsetVect;
    private UnityEngine.Vector3 origPos;
    private bool isToDrag;
    public void Start() {
        this.myTransform = base.transform;
        this.myCamera = UnityEngine.Camera.main;
        this.origPos = this.myTransform.localPosition;
    }
    public void LateUpdate() {
        // Scale and position follow orthographicSize, e.g. size 5 gives scale 0.5 and puts an
        // origPos of (2,1) at (2,1), while size 10 puts it at (4,2).
        this.myTransform.localScale = UnityEngine.Vector3.one * this.myCamera.orthographicSize * 0.1f;
        if (this.isToDrag)
            return;
        this.myTransform.localPosition = this.origPos * this.myCamera.orthographicSize * 0.2f;
        UnityEngine.Vector3 v = this.myTransform.localPosition;
        v.z = this.origPos.z;
        this.myTransform.localPosition = v;
    }
    public void OnMouseDown() {
        this.isToDrag = true;
        CameraControl.isDragInProgress = true;
        this.origRotation = this.myTransform.localRotation;
        this.screenSpace = this.myCamera.WorldToScreenPoint(this.myTransform.position);
        // offsetVect keeps the grabbed point under the cursor, so the sphere does not jump to
        // centre itself on the mouse.
        this.offsetVect = this.myTransform.position - this.myCamera.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, this.screenSpace.z));
    }
    public void OnMouseDrag() {
        if (!this.isToDrag)
            return;
        this.screenSpace = this.myCamera.WorldToScreenPoint(this.myTransform.position);
        this.myTransform.position = this.offsetVect + this.myCamera.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, this.screenSpace.z));
        // While dragging, origPos follows the raw local position, which OnMouseUp compares and
        // converts back.
        this.origPos = this.myTransform.localPosition;
    }
    public void OnMouseUp() {
        // Ignores a move of less than 0.1, so a plain click does not rewrite the stored position.
        // Otherwise the drop point is converted back to zoom-independent units.
        if (UnityEngine.Vector3.Distance(this.myTransform.localPosition, this.origPos * this.myCamera.orthographicSize * 0.2f) >= 0.1f) {
            this.origPos = this.myTransform.localPosition / (this.myCamera.orthographicSize * 0.2f);
            this.origPos.z = this.myTransform.localPosition.z;
        }
        this.isToDrag = false;
        CameraControl.isDragInProgress = false;
    }
}
