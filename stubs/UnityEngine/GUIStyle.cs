// Stand-in for UnityEngine.GUIStyle, GUISkin and GUIContent: named styles and skins (nothing drawn); CalcHeight counts wrapped lines.
using System;

namespace UnityEngine
{
	public sealed class GUIStyle
	{
		public string name = "";

		// about 7 px a character, 16 px a line
		public float CalcHeight(GUIContent content, float width)
		{
			int lines = 0;
			foreach (string p in (content.text ?? "").Split('\n'))
				lines += Math.Max(1, (int)Math.Ceiling(p.Length * 7f / Math.Max(width, 7f)));
			return lines * 16;
		}
	}

	public sealed class GUISkin : Object
	{
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
