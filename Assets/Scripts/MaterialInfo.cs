/// <summary>
/// Serializable set of flags for which material properties may change, plus an array of available
/// colors.
/// </summary>
[System.Serializable]
public class MaterialInfo
{
    public bool changeColor;
    public bool changeColorAlpha;
    public bool changeSpecColor;
    public bool changeShininess;
    public bool changeReflection;
    public bool changemetalics;
    public bool changeReflection2;
    public bool changeTiling;
    public bool changeCubemap;
    public UnityEngine.Color[] availableColors;
}
