/// <summary>
/// Detects a double click on a graph piece: each mouse release starts a coroutine that watches for
/// 0.2 seconds for the left button to be down again, and if it is, asks the GUIGraph on the object
/// named Charter to edit the material for this piece's relation ID.
/// </summary>
[System.Serializable]
public class GraphPiece : UnityEngine.MonoBehaviour {
    private int relationID;
    private GUIGraph myManager;
    private float offsetTime;
    public void Start() {
        this.myManager = (GUIGraph)UnityEngine.GameObject.Find("Charter").GetComponent(typeof(GUIGraph));
    }
    public void SetRelationID(int relID) {
        this.relationID = relID;
    }
    public void OnMouseUp() {
        this.StartCoroutine_Auto(this.CheckDoubleClick());
    }
    public System.Collections.IEnumerator CheckDoubleClick() {
        this.offsetTime = UnityEngine.Time.time + 0.2f;
        while (UnityEngine.Time.time < this.offsetTime) {
            if (UnityEngine.Input.GetMouseButton(0)) {
                this.myManager.EditMaterial(this.relationID);
                break;
            }
            yield return null;
        }
    }
}
