// A pie slice, built like BarPiece.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PiePiece : MonoBehaviour
{
	public float startAngle;
	public float endAngle;
	public float scaleY = 1;
	public float origScale = 1;

	private MeshFilter myFilter;
	private MeshCollider myCollider;

	// A wedge of radius 1 from y 0 to scaleY, one step per 5 degrees at most. Vertices: 0 top centre,
	// 1..m top rim, m+1 bottom centre, m+2..2m+1 bottom rim, then m (bottom, top) pairs for the outer
	// side, then the start and end faces (centre bottom, centre top, rim bottom, rim top).
	public virtual IEnumerator MakePiece()
	{
		// MakePiece runs right after Instantiate, before Start could cache the components.
		if (myFilter == null)
		{
			myFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
			myCollider = (MeshCollider)GetComponent(typeof(MeshCollider));
		}
		var n = Math.Max(1, (int)Math.Ceiling((endAngle - startAngle) / 5));
		var m = n + 1;
		var count = 4 * m + 10;
		var vertices = new Vector3[count];
		var uv = new Vector2[count];
		var triangles = new int[12 * n + 12];
		var a = 0;
		var i = 0;
		vertices[0] = new Vector3(0, scaleY, 0);
		uv[0] = uv[m + 1] = new Vector2(0.5f, 0.5f);
		for (i = 0; i < m; ++i)
		{
			var angle = (startAngle + (endAngle - startAngle) * i / n) * Math.PI / 180;
			var x = (float)Math.Sin(angle);
			var z = (float)Math.Cos(angle);
			var s = 2 * m + 2 + 2 * i;
			vertices[1 + i] = vertices[s + 1] = new Vector3(x, scaleY, z);
			vertices[m + 2 + i] = vertices[s] = new Vector3(x, 0, z);
			uv[1 + i] = uv[m + 2 + i] = new Vector2(x * 0.5f + 0.5f, z * 0.5f + 0.5f);
			uv[s] = new Vector2((float)angle, 0);
			uv[s + 1] = new Vector2((float)angle, scaleY);
			if (i < n)
			{
				// Top and bottom fans, then the outer side, wound to face outward.
				triangles[a++] = 0; triangles[a++] = 1 + i; triangles[a++] = 2 + i;
				triangles[a++] = m + 1; triangles[a++] = m + 3 + i; triangles[a++] = m + 2 + i;
				triangles[a++] = s; triangles[a++] = s + 2; triangles[a++] = s + 1;
				triangles[a++] = s + 1; triangles[a++] = s + 2; triangles[a++] = s + 3;
			}
		}
		for (i = 0; i < 2; ++i)
		{
			// Cut faces at startAngle (i 0) and endAngle (i 1); the end face is wound the other way.
			var c = 4 * m + 2 + 4 * i;
			vertices[c + 1] = vertices[0];
			vertices[c + 2] = vertices[m + 2 + i * n];
			vertices[c + 3] = vertices[1 + i * n];
			uv[c + 1] = new Vector2(0, scaleY);
			uv[c + 2] = new Vector2(1, 0);
			uv[c + 3] = new Vector2(1, scaleY);
			triangles[a++] = c; triangles[a++] = c + 2 - i; triangles[a++] = c + 1 + i;
			triangles[a++] = c + 1; triangles[a++] = c + 2 + i; triangles[a++] = c + 3 - i;
		}

		var myMesh = new Mesh();
		myMesh.vertices = vertices;
		myMesh.triangles = triangles;
		myMesh.uv = uv;
		// Normals must exist before the tangent pass, which reads them.
		myMesh.RecalculateNormals();

		// Tangents as BarPiece computes them: summed per triangle, then made orthogonal to the normal.
		var normals = myMesh.normals;
		var tan1 = new Vector3[count];
		var tan2 = new Vector3[count];
		var tangents = new Vector4[count];
		for (i = 0; i < triangles.Length; i += 3)
		{
			var v1 = triangles[i];
			var v2 = triangles[i + 1];
			var v3 = triangles[i + 2];
			var e1 = vertices[v2] - vertices[v1];
			var e2 = vertices[v3] - vertices[v1];
			float s1 = uv[v2].x - uv[v1].x, s2 = uv[v3].x - uv[v1].x;
			float t1 = uv[v2].y - uv[v1].y, t2 = uv[v3].y - uv[v1].y;
			var r = 1.0f / (s1 * t2 - s2 * t1);
			var sdir = (e1 * t2 - e2 * t1) * r;
			var tdir = (e2 * s1 - e1 * s2) * r;
			tan1[v1] += sdir; tan1[v2] += sdir; tan1[v3] += sdir;
			tan2[v1] += tdir; tan2[v2] += tdir; tan2[v3] += tdir;
		}
		for (i = 0; i < count; ++i)
		{
			var nor = normals[i];
			var t = tan1[i];
			Vector3.OrthoNormalize(ref nor, ref t);
			tangents[i].x = t.x;
			tangents[i].y = t.y;
			tangents[i].z = t.z;
			tangents[i].w = (Vector3.Dot(Vector3.Cross(nor, t), tan2[i]) >= 0.0f) ? 1.0f : -1.0f;
		}
		myMesh.tangents = tangents;

		myFilter.mesh = myMesh;
		myCollider.sharedMesh = myMesh;
		yield return null;
	}

	// The new height is set at once, so the slider that compares scaleY starts one rebuild per change.
	public virtual IEnumerator ChangeHeight(float h)
	{
		scaleY = h;
		return MakePiece();
	}
}
