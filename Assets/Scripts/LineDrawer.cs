/*
 * Builds a mesh for one data series and assigns it to the object's MeshFilter and MeshCollider.
 * Start caches the components. DrawLine3D is an iterator run as a coroutine. It maps each value to
 * a height of value/maxValue*7, at x = 2 per index, with depth zStart±0.5. It then picks one of
 * three layouts from the static GUITable.graphType and the number of points: a thin ribbon, a
 * two-point solid, or a general solid. Every layout fills vertex, index and UV arrays for a fresh
 * Mesh, lets Unity compute normals, and derives tangents from the index list and UVs before
 * publishing the mesh. The field i is the one loop counter shared by all of this.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LineDrawer : MonoBehaviour {
	private MeshFilter myFilter;
	private MeshRenderer myRenderer;
	private MeshCollider myCollider;
	private Transform myTransform;
	/// <summary>
	/// Loop counter used by every loop in DrawLine3D. It is a field, not a local, so the loops must
	/// not interleave. They don't, because DrawLine3D does all its work before its first yield.
	/// </summary>
	private int i;

	/// <summary>
	/// Caches the components that DrawLine3D writes to. If DrawLine3D runs before this, it looks
	/// up myFilter and myCollider itself.
	/// </summary>
	public virtual IEnumerator Start() {
		myTransform = transform;
		myFilter = (MeshFilter)GetComponent(typeof (MeshFilter));
		myRenderer = (MeshRenderer)GetComponent(typeof (MeshRenderer));
		myCollider = (MeshCollider)GetComponent(typeof (MeshCollider));
		yield return null;

	}

	public virtual void Update() {

	}

	/// <summary>
	/// As an iterator, nothing here runs until the enumerator is advanced, for example by
	/// StartCoroutine. The whole mesh is then built and assigned in that first step. A value equal
	/// to maxValue lands at y = 7. oldPoints is read only outside the ribbon layout, and only when
	/// GUITable.graphStyle is not 0; it must then have at least as many entries as points.
	/// </summary>
	public virtual IEnumerator DrawLine3D(float[] points, float[] oldPoints, float maxValue, float zStart) {
		if (myFilter == null) myFilter = (MeshFilter)GetComponent(typeof (MeshFilter));
		if (myCollider == null) myCollider = (MeshCollider)GetComponent(typeof (MeshCollider));
		Mesh myMesh = new Mesh();
		myMesh.subMeshCount = 2;
		Vector3[] vertices = null;
		int[] triangles = null;
		int[] triangles2 = null;
		int[] submesh1Triangles = null;
		Vector2[] UVs = null;
		// count is the write cursor for triangles, count2 for triangles2 and count3 for
		// submesh1Triangles. In the two solid layouts, count first serves as the cursor for the
		// copied corner vertices and is reset to 0 before the index pass.
		int count = 0;
		int count2 = 0;
		int count3 = 0;
		int xi;
		// slope is +1 or -1 and pushes an end point's inner ring toward its neighbour in x. yDif
		// and oldYDif are the rise per x unit of the top and bottom edges toward that neighbour.
		float slope = 0;
		float yDif = 0;
		float oldYDif = 0;
		
		
		// Ribbon layout: a 0.02-thick strip at each value's height with no floor. It is built from
		// two copies of each point's four corners plus eight cap vertices. Neither oldPoints nor
		// graphStyle is read here.
		if (GUITable.graphType == 2) {
			// 8n+8 vertices: the corners of point i sit at 4i..4i+3 (top -z, top +z, bottom -z,
			// bottom +z), a second copy sits at 4n+4i, and 8 cap vertices come at the end. For 3
			// points that is 32.
			vertices = new Vector3[points.Length * 8 + 8];
			for (i=0; i<points.Length; i++) {
				// Example: maxValue 10, points[i] 5 and i 2 give top corners at (4, 3.5,
				// zStart∓0.5), with the bottom corners 0.02 lower.
				vertices[4*i] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart - 0.5f);
				vertices[4*i+1] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart + 0.5f);
				vertices[4*i+2] = new Vector3(2*i, (points[i]/maxValue) * 7 - 0.02f, zStart - 0.5f);
				vertices[4*i+3] = new Vector3(2*i, (points[i]/maxValue) * 7 - 0.02f, zStart + 0.5f);
				// The second copy carries the -z and +z walls while the first carries the top and
				// bottom faces. The two kinds of face share no vertex, so RecalculateNormals keeps
				// their normals apart and the edges stay hard.
				vertices[points.Length*4 + 4*i] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart - 0.5f);
				vertices[points.Length*4 + 4*i+1] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart + 0.5f);
				vertices[points.Length*4 + 4*i+2] = new Vector3(2*i, (points[i]/maxValue) * 7 - 0.02f, zStart - 0.5f);
				vertices[points.Length*4 + 4*i+3] = new Vector3(2*i, (points[i]/maxValue) * 7 - 0.02f, zStart + 0.5f);
				
			}
			// The caps reuse the first point's first copy and the last point's second copy, whose
			// base is 4n+4(n-1) = 8n-4.
			vertices[vertices.Length - 8] = vertices[0];
			vertices[vertices.Length - 7] = vertices[1];
			vertices[vertices.Length - 6] = vertices[2];
			vertices[vertices.Length - 5] = vertices[3];
			vertices[vertices.Length - 4] = vertices[points.Length * 8 - 4];
			vertices[vertices.Length - 3] = vertices[points.Length * 8 - 3];
			vertices[vertices.Length - 2] = vertices[points.Length * 8 - 2];
			vertices[vertices.Length - 1] = vertices[points.Length * 8 - 1];
			
			// 12 cap indices plus 24 for each of the n-1 segments, so 3 points give 60.
			triangles = new int[(12 + 24 * (points.Length - 1))];
			submesh1Triangles = new int[(12 + 24 * (points.Length - 1))];
			
			count = 0;
			count3 = 0;
			for (i=0; i < points.Length * 4; i += 4) {
				// Point 0 has no previous point, so it only emits the two end caps.
				if (i == 0) {
					triangles[count++] = vertices.Length - 8;
					triangles[count++] = vertices.Length - 5;
					triangles[count++] = vertices.Length - 7;
					triangles[count++] = vertices.Length - 8;
					triangles[count++] = vertices.Length - 6;
					triangles[count++] = vertices.Length - 5;
					triangles[count++] = vertices.Length - 4;
					triangles[count++] = vertices.Length - 3;
					triangles[count++] = vertices.Length - 1;
					triangles[count++] = vertices.Length - 4;
					triangles[count++] = vertices.Length - 1;
					triangles[count++] = vertices.Length - 2;
					
					submesh1Triangles[count3++] = vertices.Length - 8;
					submesh1Triangles[count3++] = vertices.Length - 5;
					submesh1Triangles[count3++] = vertices.Length - 7;
					submesh1Triangles[count3++] = vertices.Length - 8;
					submesh1Triangles[count3++] = vertices.Length - 6;
					submesh1Triangles[count3++] = vertices.Length - 5;
					submesh1Triangles[count3++] = vertices.Length - 4;
					submesh1Triangles[count3++] = vertices.Length - 3;
					submesh1Triangles[count3++] = vertices.Length - 1;
					submesh1Triangles[count3++] = vertices.Length - 4;
					submesh1Triangles[count3++] = vertices.Length - 1;
					submesh1Triangles[count3++] = vertices.Length - 2;
						
				}
				else {
					// The point at i joins the previous one at i-4 with two triangles per face.
					// The faces come in this order: the -z wall from the second copy, the top face
					// from the first copy, the +z wall from the second copy, then the bottom face
					// from the first copy.
					triangles[count++] = points.Length * 4 + i;
					triangles[count++] = points.Length * 4 + i + 2;
					triangles[count++] = points.Length * 4 + i - 2;
					triangles[count++] = points.Length * 4 + i;
					triangles[count++] = points.Length * 4 + i - 2;
					triangles[count++] = points.Length * 4 + i - 4;
					triangles[count++] = i + 1;
					triangles[count++] = i;
					triangles[count++] = i - 4;
					triangles[count++] = i + 1;
					triangles[count++] = i - 4;
					triangles[count++] = i - 3;
					triangles[count++] = points.Length * 4 + i + 3;
					triangles[count++] = points.Length * 4 + i + 1;
					triangles[count++] = points.Length * 4 + i - 3;
					triangles[count++] = points.Length * 4 + i + 3;
					triangles[count++] = points.Length * 4 + i - 3;
					triangles[count++] = points.Length * 4 + i - 1;
					triangles[count++] = i + 2;
					triangles[count++] = i + 3;
					triangles[count++] = i - 1;
					triangles[count++] = i + 2;
					triangles[count++] = i - 1;
					triangles[count++] = i - 2;
					 
					// submesh1Triangles receives the same 24 indices, so in this layout it holds
					// every face that triangles does.
					submesh1Triangles[count3++] = points.Length * 4 + i;
					submesh1Triangles[count3++] = points.Length * 4 + i + 2;
					submesh1Triangles[count3++] = points.Length * 4 + i - 2;
					submesh1Triangles[count3++] = points.Length * 4 + i;
					submesh1Triangles[count3++] = points.Length * 4 + i - 2;
					submesh1Triangles[count3++] = points.Length * 4 + i - 4;
					submesh1Triangles[count3++] = i + 1;
					submesh1Triangles[count3++] = i;
					submesh1Triangles[count3++] = i - 4;
					submesh1Triangles[count3++] = i + 1;
					submesh1Triangles[count3++] = i - 4;
					submesh1Triangles[count3++] = i - 3;
					submesh1Triangles[count3++] = points.Length * 4 + i + 3;
					submesh1Triangles[count3++] = points.Length * 4 + i + 1;
					submesh1Triangles[count3++] = points.Length * 4 + i - 3;
					submesh1Triangles[count3++] = points.Length * 4 + i + 3;
					submesh1Triangles[count3++] = points.Length * 4 + i - 3;
					submesh1Triangles[count3++] = points.Length * 4 + i - 1;
					submesh1Triangles[count3++] = i + 2;
					submesh1Triangles[count3++] = i + 3;
					submesh1Triangles[count3++] = i - 1;
					submesh1Triangles[count3++] = i + 2;
					submesh1Triangles[count3++] = i - 1;
					submesh1Triangles[count3++] = i - 2;
					
					
				}
			}
			
			// u runs across the depth (0 or 1), and v advances by 3 per point, so point 2 has v =
			// 6.
			UVs = new Vector2[vertices.Length];
			for (i=0; i<points.Length; i++) {
				UVs[4*i] = new Vector2(1, 3*i);
				UVs[4*i+1] = new Vector2(0, 3*i);
				UVs[4*i+2] = new Vector2(0, 3*i);
				UVs[4*i+3] = new Vector2(1, 3*i);
				UVs[points.Length*4 + 4*i] = new Vector2(0, 3*i);
				UVs[points.Length*4 + 4*i+1] = new Vector2(1, 3*i);
				UVs[points.Length*4 + 4*i+2] = new Vector2(1, 3*i);
				UVs[points.Length*4 + 4*i+3] = new Vector2(0, 3*i);
			}
			
			// The caps get a fixed unit square of UVs.
			UVs[UVs.Length - 8] = new Vector2(0, 1);
			UVs[UVs.Length - 7] = new Vector2(0, 0);
			UVs[UVs.Length - 6] = new Vector2(1, 1);
			UVs[UVs.Length - 5] = new Vector2(1, 0);
			UVs[UVs.Length - 4] = new Vector2(0, 0);
			UVs[UVs.Length - 3] = new Vector2(0, 1);
			UVs[UVs.Length - 2] = new Vector2(1, 0);
			UVs[UVs.Length - 1] = new Vector2(1, 1);
		}
		
		else if (points.Length == 2) {
			// Two-point solid layout. It has the same vertex arrangement and array sizes as the
			// general branch with n = 2, so 32 = 12*2+8 vertices, and both points are ends.
			vertices = new Vector3[32];
			slope = 0;
			// count is the cursor for the copied corners, which start right after the 8n ring
			// vertices, at index 16 here.
			count = points.Length*8;
			for (i=0; i < points.Length; i++) {
				// Each point owns 8 vertices starting at 8i. The first four are the outer corners
				// (top -z, top +z, bottom -z, bottom +z); 8i+4..8i+7 are an inner ring of the same
				// corners.
				vertices[8*i] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart - 0.5f);
				vertices[8*i+1] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart + 0.5f);
			
				// Style 0 puts the bottom on y = 0. Any other style puts it at the oldPoints
				// height, so the band spans from the old value to the new one.
				if (GUITable.graphStyle == 0) {
					vertices[8*i+2] = new Vector3(2*i,0,zStart - 0.5f);
					vertices[8*i+3] = new Vector3(2*i,0,zStart + 0.5f);
				}
				else {
					vertices[8*i+2] = new Vector3(2*i, (oldPoints[i]/maxValue) * 7, zStart - 0.5f);
					vertices[8*i+3] = new Vector3(2*i, (oldPoints[i]/maxValue) * 7, zStart + 0.5f);
				}
				// The first point's ring leans toward +x and the last point's toward -x. Heights
				// are value*7/maxValue and points are 2 apart, so the rise per x unit is the
				// difference times 3.5/maxValue. With maxValue 10 and values 2 then 6, yDif is 1.4
				// for point 0.
				if (i == 0) {
					slope = 1;
					if (GUITable.graphStyle > 0)
						oldYDif = (oldPoints[i + 1] - oldPoints[i]) * (3.5f/maxValue); 
					else
						oldYDif = 0;
					yDif = (points[i + 1] - points[i]) * (3.5f/maxValue);
				}
				else {
					slope = -1;
					if (GUITable.graphStyle > 0)
						oldYDif = (oldPoints[i-1] - oldPoints[i]) * (3.5f/maxValue);
					else
						oldYDif = 0;
					yDif = (points[i-1] - points[i]) * (3.5f/maxValue);
				
				}
				// The inner ring moves 0.2 along x toward the neighbour and follows the segment in
				// y. The top corners then drop 0.2, the bottom ones rise 0.2, and all move 0.2
				// further out in z. Continuing the example, vertex 4 is (0.2, 1.4+0.28-0.2 = 1.48,
				// zStart-0.7).
				vertices[8*i+4] = vertices[8*i] + new Vector3(slope*0.2f, yDif*0.2f - 0.2f, -0.2f);
				vertices[8*i+5] = vertices[8*i+1] + new Vector3(slope*0.2f, yDif*0.2f - 0.2f, 0.2f);
				vertices[8*i+6] = vertices[8*i+2] + new Vector3(slope*0.2f, oldYDif*0.2f + 0.2f, -0.2f);
				vertices[8*i+7] = vertices[8*i+3] + new Vector3(slope*0.2f, oldYDif*0.2f + 0.2f, 0.2f);
				
				// Copies of the four outer corners go to 8n+4i, so the top and bottom strips built
				// later get their own vertices and normals.
				vertices[count++] = vertices[8*i];
				vertices[count++] = vertices[8*i+1];
				vertices[count++] = vertices[8*i+2];
				vertices[count++] = vertices[8*i+3];
			}
	
			// The cap vertices copy the first and last point's outer corners.
			vertices[vertices.Length - 8] = vertices[0];
			vertices[vertices.Length - 7] = vertices[1];
			vertices[vertices.Length - 6] = vertices[2];
			vertices[vertices.Length - 5] = vertices[3];
			vertices[vertices.Length - 4] = vertices[8*(points.Length-1)];
			vertices[vertices.Length - 3] = vertices[8*(points.Length-1)+1];
			vertices[vertices.Length - 2] = vertices[8*(points.Length-1)+2];
			vertices[vertices.Length - 1] = vertices[8*(points.Length-1)+3];
		
		
		
		
			// With two points the counts are fixed. `triangles` gets 24 + 48 + 12 = 84,
			// `triangles2` gets 12 + 48 = 60, and `submesh1Triangles` gets 12 for the caps plus
			// 12 for the one side wall, so 24.
			triangles = new int[(12*4)+36];
			triangles2 = new int[(12*3)+24];
			submesh1Triangles = new int[(12*2)];
		
			count = 0;
			count2 = 0;
			count3 = 0;
			for (i=0; i<points.Length*8; i += 8) {
				// First point: short -z and +z quads between its outer corners and its inner ring,
				// then both caps. triangles2 gets the quads but not the caps.
				if (i == 0) {
					triangles[count++] = i;
					triangles[count++] = i+4;
					triangles[count++] = i+2;
					triangles[count++] = i+4;
					triangles[count++] = i+6;
					triangles[count++] = i+2;
					triangles[count++] = i+1;
					triangles[count++] = i+3;
					triangles[count++] = i+5;
					triangles[count++] = i+5;
					triangles[count++] = i+3;
					triangles[count++] = i+7;
					
					triangles[count++] = vertices.Length - 8;
					triangles[count++] = vertices.Length - 5;
					triangles[count++] = vertices.Length - 7;
					triangles[count++] = vertices.Length - 8;
					triangles[count++] = vertices.Length - 6;
					triangles[count++] = vertices.Length - 5;
					triangles[count++] = vertices.Length - 4;
					triangles[count++] = vertices.Length - 3;
					triangles[count++] = vertices.Length - 1;
					triangles[count++] = vertices.Length - 4;
					triangles[count++] = vertices.Length - 1;
					triangles[count++] = vertices.Length - 2;
						
					triangles2[count2++] = i;
					triangles2[count2++] = i+4;
					triangles2[count2++] = i+2;
					triangles2[count2++] = i+4;
					triangles2[count2++] = i+6;
					triangles2[count2++] = i+2;
					triangles2[count2++] = i+1;
					triangles2[count2++] = i+3;
					triangles2[count2++] = i+5;
					triangles2[count2++] = i+5;
					triangles2[count2++] = i+3;
					triangles2[count2++] = i+7;
					
					submesh1Triangles[count3++] = vertices.Length - 8;
					submesh1Triangles[count3++] = vertices.Length - 5;
					submesh1Triangles[count3++] = vertices.Length - 7;
					submesh1Triangles[count3++] = vertices.Length - 8;
					submesh1Triangles[count3++] = vertices.Length - 6;
					submesh1Triangles[count3++] = vertices.Length - 5;
					submesh1Triangles[count3++] = vertices.Length - 4;
					submesh1Triangles[count3++] = vertices.Length - 3;
					submesh1Triangles[count3++] = vertices.Length - 1;
					submesh1Triangles[count3++] = vertices.Length - 4;
					submesh1Triangles[count3++] = vertices.Length - 1;
					submesh1Triangles[count3++] = vertices.Length - 2;
				}
				else {
					// The segment from the previous point (i-8) to this one, on the -z side, has
					// three quads. One runs from the outer top corners to the inner top ring, the
					// main one spans inner top to inner bottom, and one runs from the inner bottom
					// ring to the outer bottom corners.
					triangles[count++] = i;
					triangles[count++] = i + 4;
					triangles[count++] = i - 4;
					triangles[count++] = i;
					triangles[count++] = i - 4;
					triangles[count++] = i - 8;
					triangles[count++] = i + 4;
					triangles[count++] = i + 6;
					triangles[count++] = i - 2;
					triangles[count++] = i + 4;
					triangles[count++] = i - 2;
					triangles[count++] = i - 4;
					triangles[count++] = i + 6;
					triangles[count++] = i + 2;
					triangles[count++] = i - 6;
					triangles[count++] = i + 6;
					triangles[count++] = i - 6;
					triangles[count++] = i - 2;
				
					// triangles2 receives the same three quads in a different order.
					triangles2[count2++] = i;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i - 4;
					triangles2[count2++] = i;
					triangles2[count2++] = i - 4;
					triangles2[count2++] = i - 8;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i + 2;
					triangles2[count2++] = i - 6;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i - 6;
					triangles2[count2++] = i - 2;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i - 2;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i - 2;
					triangles2[count2++] = i - 4;
					
					// The mirrored three quads on the +z side, using the odd-numbered corners.
					triangles[count++] = i + 5;
					triangles[count++] = i + 1;
					triangles[count++] = i - 7;
					triangles[count++] = i + 5;
					triangles[count++] = i - 7;
					triangles[count++] = i - 3;
					triangles[count++] = i + 7;
					triangles[count++] = i + 5;
					triangles[count++] = i - 3;
					triangles[count++] = i + 7;
					triangles[count++] = i - 3;
					triangles[count++] = i - 1;
					triangles[count++] = i + 3;
					triangles[count++] = i + 7;
					triangles[count++] = i - 1;
					triangles[count++] = i + 3;
					triangles[count++] = i - 1;
					triangles[count++] = i - 5;
					
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i + 1;
					triangles2[count2++] = i - 7;
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i - 7;
					triangles2[count2++] = i - 3;
					triangles2[count2++] = i + 3;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i - 1;
					triangles2[count2++] = i + 3;
					triangles2[count2++] = i - 1;
					triangles2[count2++] = i - 5;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i - 3;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i - 3;
					triangles2[count2++] = i - 1;
					
					// Closing quads between this point's outer corners and its inner ring. In the
					// two-point layout this branch only ever sees the last point.
					triangles[count++] = i;
					triangles[count++] = i + 2;
					triangles[count++] = i + 4;
					triangles[count++] = i + 2;
					triangles[count++] = i + 6;
					triangles[count++] = i + 4;
					triangles[count++] = i + 1;
					triangles[count++] = i + 5;
					triangles[count++] = i + 3;
					triangles[count++] = i + 5;
					triangles[count++] = i + 7;
					triangles[count++] = i + 3;
					
					triangles2[count2++] = i;
					triangles2[count2++] = i + 2;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i + 2;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i + 1;
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i + 3;
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i + 3;
				}
				
			}
			// Top and bottom strips join each point's copied outer corners to the previous
			// point's. These go to triangles and submesh1Triangles only. With two points the loop
			// runs once, for i = 20.
			for (i = points.Length*8 + 4; i < vertices.Length - 8; i += 4) {
				triangles[count++] = i + 1;
				triangles[count++] = i;
				triangles[count++] = i - 4;
				triangles[count++] = i + 1;
				triangles[count++] = i - 4;
				triangles[count++] = i - 3;
				triangles[count++] = i + 3;
				triangles[count++] = i - 2;
				triangles[count++] = i + 2;
				triangles[count++] = i + 3;
				triangles[count++] = i - 1;
				triangles[count++] = i - 2;
				
				submesh1Triangles[count3++] = i + 1;
				submesh1Triangles[count3++] = i;
				submesh1Triangles[count3++] = i - 4;
				submesh1Triangles[count3++] = i + 1;
				submesh1Triangles[count3++] = i - 4;
				submesh1Triangles[count3++] = i - 3;
				submesh1Triangles[count3++] = i + 3;
				submesh1Triangles[count3++] = i - 2;
				submesh1Triangles[count3++] = i + 2;
				submesh1Triangles[count3++] = i + 3;
				submesh1Triangles[count3++] = i - 1;
				submesh1Triangles[count3++] = i - 2;
			}
			UVs = new Vector2[vertices.Length];
			for (i=0; i<points.Length; i++) {
				for (xi=0; xi<8; xi++) {
					// Ring vertices take u = x/(0.5n) and v = world y. With two points u is simply
					// x, running from 0 to 2.
					UVs[8*i+xi] = new Vector2(vertices[8*i+xi].x/(0.5f * points.Length), vertices[8*i+xi].y);
				}
			}
			
			// The copied corners get u = 1 or 0 by z side, and v equal to the vertex index, so v
			// climbs by 4 per point along the strips.
			for (i=8*points.Length; i<vertices.Length-8; i+=4) {
				UVs[i] = new Vector2(1,1 *i);
				UVs[i+1] = new Vector2(0,1 *i);
				UVs[i+2] = new Vector2(1,1 *i);
				UVs[i+3] = new Vector2(0,1 *i);
			}
			// Cap UVs: u is set by the z side, and v is 0 at the top corners and 3 at the bottom
			// ones.
			UVs[UVs.Length - 8] = new Vector2(1, 0);
			UVs[UVs.Length - 7] = new Vector2(0, 0);
			UVs[UVs.Length - 6] = new Vector2(1, 3);
			UVs[UVs.Length - 5] = new Vector2(0, 3);
			UVs[UVs.Length - 4] = new Vector2(1, 0);
			UVs[UVs.Length - 3] = new Vector2(0, 0);
			UVs[UVs.Length - 2] = new Vector2(1, 3);
			UVs[UVs.Length - 1] = new Vector2(0, 3);
		}
		
		
		
		else {
			// General solid layout, used when graphType is not 2 and the count is not exactly two
			// points. It has 12n+8 vertices: 8 ring vertices and 4 copied corners per point, plus
			// 8 cap vertices. For example, 5 points give 68.
			vertices = new Vector3[12 * points.Length + 8];
			slope = 0;
			count = points.Length*8;
			for (i=0; i < points.Length; i++) {
				vertices[8*i] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart - 0.5f);
				vertices[8*i+1] = new Vector3(2*i, (points[i]/maxValue) * 7, zStart + 0.5f);
			
				if (GUITable.graphStyle == 0) {
					vertices[8*i+2] = new Vector3(2*i,0,zStart - 0.5f);
					vertices[8*i+3] = new Vector3(2*i,0,zStart + 0.5f);
				}
				else {
					vertices[8*i+2] = new Vector3(2*i, (oldPoints[i]/maxValue) * 7, zStart - 0.5f);
					vertices[8*i+3] = new Vector3(2*i, (oldPoints[i]/maxValue) * 7, zStart + 0.5f);
				}
				// Only the first and last points lean their inner ring toward their neighbour, as
				// in the two-point layout.
				if (i == 0) {
					slope = 1;
					if (GUITable.graphStyle > 0)
						oldYDif = (oldPoints[i + 1] - oldPoints[i]) * (3.5f/maxValue); 
					else
						oldYDif = 0;
					yDif = (points[i + 1] - points[i]) * (3.5f/maxValue);
					vertices[8*i+4] = vertices[8*i] + new Vector3(slope*0.2f, yDif*0.2f - 0.2f, -0.2f);
					vertices[8*i+5] = vertices[8*i+1] + new Vector3(slope*0.2f, yDif*0.2f - 0.2f, 0.2f);
					vertices[8*i+6] = vertices[8*i+2] + new Vector3(slope*0.2f, oldYDif*0.2f + 0.2f, -0.2f);
					vertices[8*i+7] = vertices[8*i+3] + new Vector3(slope*0.2f, oldYDif*0.2f + 0.2f, 0.2f);
				}
				else if (i == points.Length - 1) {
					slope = -1;
					if (GUITable.graphStyle > 0)
						oldYDif = (oldPoints[i-1] - oldPoints[i]) * (3.5f/maxValue);
					else
						oldYDif = 0;
					yDif = (points[i-1] - points[i]) * (3.5f/maxValue);
					vertices[8*i+4] = vertices[8*i] + new Vector3(slope*0.2f, yDif*0.2f - 0.2f, -0.2f);
					vertices[8*i+5] = vertices[8*i+1] + new Vector3(slope*0.2f, yDif*0.2f - 0.2f, 0.2f);
					vertices[8*i+6] = vertices[8*i+2] + new Vector3(slope*0.2f, oldYDif*0.2f + 0.2f, -0.2f);
					vertices[8*i+7] = vertices[8*i+3] + new Vector3(slope*0.2f, oldYDif*0.2f + 0.2f, 0.2f);
				}
				else {
					// An interior point's inner ring stays at its own x, only 0.2 lower or higher
					// and 0.2 further out in z, so the segments on both sides meet it with no
					// slope term.
					vertices[8*i+4] = vertices[8*i] + new Vector3(0,-0.2f, -0.2f);
					vertices[8*i+5] = vertices[8*i+1] + new Vector3(0,-0.2f, 0.2f);
					vertices[8*i+6] = vertices[8*i+2] + new Vector3(0,0.2f, -0.2f);
					vertices[8*i+7] = vertices[8*i+3] + new Vector3(0,0.2f, 0.2f);
				}
				// Outer-corner copies for the top and bottom strips, placed at 8n+4i.
				vertices[count++] = vertices[8*i];
				vertices[count++] = vertices[8*i+1];
				vertices[count++] = vertices[8*i+2];
				vertices[count++] = vertices[8*i+3];
			}
		
			// Cap vertices: the first and last point's outer corners.
			vertices[vertices.Length - 8] = vertices[0];
			vertices[vertices.Length - 7] = vertices[1];
			vertices[vertices.Length - 6] = vertices[2];
			vertices[vertices.Length - 5] = vertices[3];
			vertices[vertices.Length - 4] = vertices[8*(points.Length-1)];
			vertices[vertices.Length - 3] = vertices[8*(points.Length-1)+1];
			vertices[vertices.Length - 2] = vertices[8*(points.Length-1)+2];
			vertices[vertices.Length - 1] = vertices[8*(points.Length-1)+3];
		
		
		
		
			// Index counts for n points: face 0 gives 24, each later point 36, the last point 12
			// more for its cap, and the n-1 side walls 12 each. That makes 48n-12 in `triangles`;
			// for example, 5 points give 228. `triangles2` gets 36n-12 and `submesh1Triangles`
			// gets 12n, which together equal `triangles`.
			triangles = new int[(132 + 48 * (points.Length - 3))];
			triangles2= new int[(96 + 36*(points.Length - 3))];
			submesh1Triangles = new int[(36 + 12 * (points.Length - 3))];
		
			count = 0;
			count2 = 0;
			count3 = 0;
			for (i=0; i<points.Length*8; i+=8) {
				// Point 0 gives short end quads on -z and +z, then both caps; the caps are left
				// out of triangles2.
				if (i == 0) {
					triangles[count++] = i;
					triangles[count++] = i+4;
					triangles[count++] = i+2;
					triangles[count++] = i+4;
					triangles[count++] = i+6;
					triangles[count++] = i+2;
					triangles[count++] = i+1;
					triangles[count++] = i+3;
					triangles[count++] = i+5;
					triangles[count++] = i+5;
					triangles[count++] = i+3;
					triangles[count++] = i+7;
					
					triangles2[count2++] = i;
					triangles2[count2++] = i+4;
					triangles2[count2++] = i+2;
					triangles2[count2++] = i+4;
					triangles2[count2++] = i+6;
					triangles2[count2++] = i+2;
					triangles2[count2++] = i+1;
					triangles2[count2++] = i+3;
					triangles2[count2++] = i+5;
					triangles2[count2++] = i+5;
					triangles2[count2++] = i+3;
					triangles2[count2++] = i+7;
					
					
					triangles[count++] = vertices.Length - 8;
					triangles[count++] = vertices.Length - 5;
					triangles[count++] = vertices.Length - 7;
					triangles[count++] = vertices.Length - 8;
					triangles[count++] = vertices.Length - 6;
					triangles[count++] = vertices.Length - 5;
					triangles[count++] = vertices.Length - 4;
					triangles[count++] = vertices.Length - 3;
					triangles[count++] = vertices.Length - 1;
					triangles[count++] = vertices.Length - 4;
					triangles[count++] = vertices.Length - 1;
					triangles[count++] = vertices.Length - 2;
						
					submesh1Triangles[count3++] = vertices.Length - 8;
					submesh1Triangles[count3++] = vertices.Length - 5;
					submesh1Triangles[count3++] = vertices.Length - 7;
					submesh1Triangles[count3++] = vertices.Length - 8;
					submesh1Triangles[count3++] = vertices.Length - 6;
					submesh1Triangles[count3++] = vertices.Length - 5;
					submesh1Triangles[count3++] = vertices.Length - 4;
					submesh1Triangles[count3++] = vertices.Length - 3;
					submesh1Triangles[count3++] = vertices.Length - 1;
					submesh1Triangles[count3++] = vertices.Length - 4;
					submesh1Triangles[count3++] = vertices.Length - 1;
					submesh1Triangles[count3++] = vertices.Length - 2;
				}
				else {
					// Joins this point to the previous one with three quads on -z, then three on
					// +z, in both triangles and triangles2.
					triangles[count++] = i;
					triangles[count++] = i + 4;
					triangles[count++] = i - 4;
					triangles[count++] = i;
					triangles[count++] = i - 4;
					triangles[count++] = i - 8;
					triangles[count++] = i + 4;
					triangles[count++] = i + 6;
					triangles[count++] = i - 2;
					triangles[count++] = i + 4;
					triangles[count++] = i - 2;
					triangles[count++] = i - 4;
					triangles[count++] = i + 6;
					triangles[count++] = i + 2;
					triangles[count++] = i - 6;
					triangles[count++] = i + 6;
					triangles[count++] = i - 6;
					triangles[count++] = i - 2;
				
					triangles2[count2++] = i;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i - 4;
					triangles2[count2++] = i;
					triangles2[count2++] = i - 4;
					triangles2[count2++] = i - 8;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i - 2;
					triangles2[count2++] = i + 4;
					triangles2[count2++] = i - 2;
					triangles2[count2++] = i - 4;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i + 2;
					triangles2[count2++] = i - 6;
					triangles2[count2++] = i + 6;
					triangles2[count2++] = i - 6;
					triangles2[count2++] = i - 2;
					
					triangles[count++] = i + 5;
					triangles[count++] = i + 1;
					triangles[count++] = i - 7;
					triangles[count++] = i + 5;
					triangles[count++] = i - 7;
					triangles[count++] = i - 3;
					triangles[count++] = i + 7;
					triangles[count++] = i + 5;
					triangles[count++] = i - 3;
					triangles[count++] = i + 7;
					triangles[count++] = i - 3;
					triangles[count++] = i - 1;
					triangles[count++] = i + 3;
					triangles[count++] = i + 7;
					triangles[count++] = i - 1;
					triangles[count++] = i + 3;
					triangles[count++] = i - 1;
					triangles[count++] = i - 5;
					
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i + 1;
					triangles2[count2++] = i - 7;
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i - 7;
					triangles2[count2++] = i - 3;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i + 5;
					triangles2[count2++] = i - 3;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i - 3;
					triangles2[count2++] = i - 1;
					triangles2[count2++] = i + 3;
					triangles2[count2++] = i + 7;
					triangles2[count2++] = i - 1;
					triangles2[count2++] = i + 3;
					triangles2[count2++] = i - 1;
					triangles2[count2++] = i - 5;
					
					// The closing end quads are added only at the last point, where i = 8n-8.
					if (i == points.Length * 8 - 8) {
						triangles[count++] = i;
						triangles[count++] = i + 2;
						triangles[count++] = i + 4;
						triangles[count++] = i + 2;
						triangles[count++] = i + 6;
						triangles[count++] = i + 4;
						triangles[count++] = i + 1;
						triangles[count++] = i + 5;
						triangles[count++] = i + 3;
						triangles[count++] = i + 5;
						triangles[count++] = i + 7;
						triangles[count++] = i + 3;
						
						triangles2[count2++] = i;
						triangles2[count2++] = i + 2;
						triangles2[count2++] = i + 4;
						triangles2[count2++] = i + 2;
						triangles2[count2++] = i + 6;
						triangles2[count2++] = i + 4;
						triangles2[count2++] = i + 1;
						triangles2[count2++] = i + 5;
						triangles2[count2++] = i + 3;
						triangles2[count2++] = i + 5;
						triangles2[count2++] = i + 7;
						triangles2[count2++] = i + 3;
					}
				}
			}
			// One pair of top and bottom strips per segment over the copied corners, written to
			// triangles and submesh1Triangles. For 5 points, i takes 44, 48, 52 and 56 and stops
			// below 68-8 = 60.
			for (i = points.Length*8 + 4; i < vertices.Length - 8; i += 4) {
				triangles[count++] = i + 1;
				triangles[count++] = i;
				triangles[count++] = i - 4;
				triangles[count++] = i + 1;
				triangles[count++] = i - 4;
				triangles[count++] = i - 3;
				triangles[count++] = i + 3;
				triangles[count++] = i - 2;
				triangles[count++] = i + 2;
				triangles[count++] = i + 3;
				triangles[count++] = i - 1;
				triangles[count++] = i - 2;
				
				submesh1Triangles[count3++] = i + 1;
				submesh1Triangles[count3++] = i;
				submesh1Triangles[count3++] = i - 4;
				submesh1Triangles[count3++] = i + 1;
				submesh1Triangles[count3++] = i - 4;
				submesh1Triangles[count3++] = i - 3;
				submesh1Triangles[count3++] = i + 3;
				submesh1Triangles[count3++] = i - 2;
				submesh1Triangles[count3++] = i + 2;
				submesh1Triangles[count3++] = i + 3;
				submesh1Triangles[count3++] = i - 1;
				submesh1Triangles[count3++] = i - 2;
			}
			// The UV scheme matches the two-point layout: x- and y-based for rings, index-based v
			// for copies, and fixed values for caps.
			UVs = new Vector2[vertices.Length];
			for (i=0; i<points.Length; i++) {
				for (xi=0; xi<8; xi++) {
					UVs[8*i+xi] = new Vector2(vertices[8*i+xi].x/(0.5f * points.Length), vertices[8*i+xi].y);
				}
			}
			
			for (i=8*points.Length; i<vertices.Length-8; i+=4) {
				UVs[i] = new Vector2(1,1 *i);
				UVs[i+1] = new Vector2(0,1 *i);
				UVs[i+2] = new Vector2(1,1 *i);
				UVs[i+3] = new Vector2(0,1 *i);
			}
			UVs[UVs.Length - 8] = new Vector2(1, 0);
			UVs[UVs.Length - 7] = new Vector2(0, 0);
			UVs[UVs.Length - 6] = new Vector2(1, 3);
			UVs[UVs.Length - 5] = new Vector2(0, 3);
			UVs[UVs.Length - 4] = new Vector2(1, 0);
			UVs[UVs.Length - 3] = new Vector2(0, 0);
			UVs[UVs.Length - 2] = new Vector2(1, 3);
			UVs[UVs.Length - 1] = new Vector2(0, 3);
		
		}
	
	
		
		// Vertices must be assigned before SetTriangles, because Unity rejects indices past the
		// current vertex count. subMeshCount was set to 2 above so that submesh 1 exists. Submesh
		// 0 takes `triangles2`, and submesh 1 takes `submesh1Triangles`.
		myMesh.vertices = vertices;
		myMesh.SetTriangles(triangles2, 0);
		myMesh.SetTriangles(submesh1Triangles, 1);
		myMesh.uv = UVs;
		// This runs after the triangles are set, and before `normals` is read for the tangent
		// pass.
		myMesh.RecalculateNormals();
		// The normals Unity just computed are read back to anchor the tangent frame built below.
		Vector3[] normals = myMesh.normals;
		// tempTan sums the u-directions and biTan the v-directions for each vertex; tan holds the
		// final tangent, with its sign in w.
		Vector3[] tempTan = new Vector3[vertices.Length];
		Vector3[] biTan = new Vector3[vertices.Length];
		Vector4[] tan = new Vector4[vertices.Length];
		
		int tri0 = 0;
		int tri1 = 0;
		int tri2 = 0;
		Vector3 v0;
		Vector3 v1;
		Vector3 v2;
		Vector2 uv0;
		Vector2 uv1;
		Vector2 uv2;
		float x1x0; float x2x0; float y1y0; float y2y0; float z1z0; float z2z0;
		float u1u0; float u2u0; float v1v0; float v2v0;
		float r;
		
		Vector3 sdir;
		Vector3 tdir;
		
		
		// Tangents are summed over `triangles`, which holds every face of both submeshes; in the
		// ribbon branch it matches `submesh1Triangles` alone. Each face's UV deltas are solved for
		// the directions of increasing u (sdir) and v (tdir), and these are added to all three
		// corners, so a shared vertex gets the sum over its faces.
		for (i=0; i<triangles.Length; i+=3) {
			tri0 = triangles[i];
			tri1 = triangles[i+1];
			tri2 = triangles[i+2];
			
			v0 = vertices[tri0];
			v1 = vertices[tri1];
			v2 = vertices[tri2];
			
			uv0 = UVs[tri0];
			uv1 = UVs[tri1];
			uv2 = UVs[tri2];
			
			x1x0 = v1.x - v0.x;
			x2x0 = v2.x - v0.x;
			y1y0 = v1.y - v0.y;
			y2y0 = v2.y - v0.y;
			z1z0 = v1.z - v0.z;
			z2z0 = v2.z - v0.z;
			
			u1u0 = uv1.x - uv0.x;
			u2u0 = uv2.x - uv0.x;
			v1v0 = uv1.y - uv0.y;
			v2v0 = uv2.y - uv0.y;
			
			// r inverts the determinant of the face's 2x2 matrix of UV deltas. With edge UV deltas
			// (1,0) and (0,1), r is 1, sdir is the first edge and tdir the second.
			r = 1/(u1u0 * v2v0 - u2u0 * v1v0);
			
			sdir = new Vector3((v2v0*x1x0 - v1v0*x2x0)*r, (v2v0 * y1y0  - v1v0*y2y0)*r, (v2v0*z1z0 - v1v0*z2z0)*r);
			tdir = new Vector3((u1u0*x2x0 - u2u0*x1x0)*r, (u1u0*y2y0 - u2u0*y1y0)*r, (u1u0*z2z0 - u2u0*z1z0)*r);
			
			tempTan[tri0] = tempTan[tri0] + sdir;
			tempTan[tri1] = tempTan[tri1] + sdir;
			tempTan[tri2] = tempTan[tri2] + sdir;
			biTan[tri0] = biTan[tri0] + tdir;
			biTan[tri1] = biTan[tri1] + tdir;
			biTan[tri2] = biTan[tri2] + tdir;
			
		}
		for (i=0; i<tan.Length; i++) {
			v0 = normals[i];
			v1 = tempTan[i];
			
			// OrthoNormalize normalizes the normal, then makes the summed tangent unit length and
			// perpendicular to it.
			Vector3.OrthoNormalize(ref v0, ref v1);
			tan[i].x = v1.x;
			tan[i].y = v1.y;
			tan[i].z = v1.z;
			
			// w is -1 when normal × tangent points against the summed v-direction, and 1
			// otherwise, which records mirrored UVs.
			tan[i].w = (Vector3.Dot(Vector3.Cross(v0, v1), biTan[i]) < 0f)? -1f : 1f;
		}
		
		
		
		// Tangents are assigned last because they depend on the normals; the same Mesh then goes
		// to both the filter and the collider.
		myMesh.tangents = tan;
		myFilter.mesh = myMesh;
		myCollider.sharedMesh = myMesh;
		
		// The mesh is already assigned here; this yield only delays the coroutine's end by a
		// frame.
		yield return null;
	}
	
	
	public virtual void Main() {
	
	}
	

}
