/// <summary>
/// Serializable record of a material index with its main color, alpha, specular color, shininess,
/// reflection, metalics and tiling values.
/// </summary>
[System.Serializable]
public class DefaultMaterialData
{
    public int matIndex;
    public UnityEngine.Color mainColor;
    public float colorAlpha;
    public UnityEngine.Color specColor;
    public float shininess;
    public float reflection;
    public float metalics;
    public float tiling;
}
