/// <summary>
/// Serializable record linking an id and field name to a material index, two materials, a sphere
/// object, a rect, a texture, a piece height and an object list.
/// </summary>
[System.Serializable]
public class GraphsBulletRelation
{
    public int id;
    public string fieldName;
    public int matIndex;
    public UnityEngine.Material groupMaterial;
    public UnityEngine.Material groupMaterial2;
    public UnityEngine.GameObject sphere;
    public UnityEngine.Rect myRect;
    public UnityEngine.Texture2D instTextureCol;
    public float pieceHeight;
    public UnityScript.Lang.Array myObjects;

    public GraphsBulletRelation()
    {
        this.myObjects = new UnityScript.Lang.Array();
    }
}
