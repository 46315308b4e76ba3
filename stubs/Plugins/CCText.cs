// Stand-in for the third-party text-mesh asset: CCText builds a plain mesh (one quad per character), CCFont is its font asset.
using UnityEngine;

public class CCFont : ScriptableObject
{
}

public class CCText : MonoBehaviour
{
	string text = "";
	Color color = Color.white;
	CCFont font;

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; Rebuild(); }
	}

	public Color Color
	{
		get { return color; }
		set
		{
			color = value;
			Renderer r = GetComponent(typeof(Renderer)) as Renderer;
			if (r != null && r.material != null)
				r.material.color = value;
		}
	}

	public CCFont Font
	{
		get { return font; }
		set { font = value; Rebuild(); }
	}

	void Rebuild()
	{
		MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (filter == null)
			return;
		int count = text.Replace(" ", "").Length;
		Vector3[] vertices = new Vector3[4 * count];
		Vector2[] uv = new Vector2[4 * count];
		int[] triangles = new int[6 * count];
		int q = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == ' ')
				continue;
			float x = 0.6f * i;
			int v = 4 * q;
			vertices[v] = new Vector3(x, 0f, 0f);
			vertices[v + 1] = new Vector3(x, 1f, 0f);
			vertices[v + 2] = new Vector3(x + 0.6f, 1f, 0f);
			vertices[v + 3] = new Vector3(x + 0.6f, 0f, 0f);
			uv[v] = new Vector2(0f, 0f);
			uv[v + 1] = new Vector2(0f, 1f);
			uv[v + 2] = new Vector2(1f, 1f);
			uv[v + 3] = new Vector2(1f, 0f);
			int[] quad = { v, v + 1, v + 2, v, v + 2, v + 3 };
			quad.CopyTo(triangles, 6 * q);
			q++;
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		filter.mesh = mesh;
	}
}
