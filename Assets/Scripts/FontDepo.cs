/*
 * Stores fonts in groups of four, one entry per style code 0 to 3, and looks them up by font index
 * and style; each font's name comes from its style-0 entry.
 */
using UnityEngine;

[System.Serializable]
public class FontPack
{
	public CCFont mFont;
	public Texture2D atlasText;
	public Texture2D distanceMap;
}

[System.Serializable]
public class FontDepo : MonoBehaviour
{
	public FontPack[] fonts;
	public string[] mFontNames;

	public virtual void  Start ()
	{
		mFontNames = new string[fonts.Length/4];
		for (int i=0; i<fonts.Length; i+=4) {
			mFontNames[i/4] = fonts[i].mFont.name;
		}
	}

	public virtual CCFont GetFont (int index,int styleFnt)
	{
		// E.g. font 1 in bold italic: 4*1+3 = entry 7.
		return fonts[4*index+styleFnt].mFont;
	}

	public virtual Texture2D GetFontTexture (int index,int styleFnt)
	{
		return fonts[4*index+styleFnt].distanceMap;
	}
}
