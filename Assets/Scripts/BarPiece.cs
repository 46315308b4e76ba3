/*
 * Builds a procedural mesh for a square column whose walls step outward near both ends, then gives
 * it to the object's MeshFilter and MeshCollider. A caller sets the height through SetLimits,
 * which caches components via Start if needed and runs MakeBar as a coroutine. MakeBar fills 56
 * vertices, 76 triangles and UVs in fixed index slots, recalculates normals, and derives tangents
 * from the triangle UVs before assigning the mesh. Every triangle and UV step after the vertex
 * loop depends on that slot layout.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BarPiece : MonoBehaviour {
	
	public Color myColor;
 	
 	/// <summary>
 	/// Height set by SetLimits; the top cap sits at endY + 0.2 and the side UVs run to endY * 0.1
 	/// in u.
 	/// </summary>
 	public float endY;
 	
 	private MeshFilter myFilter;
 	private MeshRenderer myRenderer;
 	private MeshCollider myCollider;
 	
 	/// <summary>
 	/// Also serves as the flag SetLimits checks to tell whether Start has cached the components
 	/// yet.
 	/// </summary>
 	private Transform myTransform;
 
 	/// <summary>
 	/// Replaced by a new Mesh on every MakeBar call.
 	/// </summary>
 	private Mesh myMesh; 
 
	/// <summary>
	/// Outward signs per corner: entries 0-3 scale the x offset of corners 0-3, entries 4-7 the z
	/// offset, so corner 2 at (-0.4, 0, -0.4) gets (-1, -1) and its bevel points move to -0.45 and
	/// -0.5.
	/// </summary>
	private float[] constVariation  = { 1,-1,-1, 1,1,1,-1,-1};
	
	// Use this for initialization
	public virtual void  Start (){
    
    
    
 		myTransform = transform;
 		myFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
 		myRenderer = (MeshRenderer)renderer;
 		myCollider = (MeshCollider)GetComponent(typeof(MeshCollider));
 		
    }
    
	// Update is called once per frame
	public virtual void  Update (){
	
	}
	
  /// <summary>
  /// Stores the height and rebuilds the mesh; the null check runs Start first when it has not run,
  /// since MakeBar writes to the cached filter and collider.
  /// </summary>
  public virtual void  SetLimits ( float endP  ){
    endY = endP;
   
    
    if(myTransform == null)
      Start();
      
    // StartCoroutine runs MakeBar up to its only yield at once, so the mesh is assigned before
    // SetLimits returns.
    StartCoroutine(MakeBar());
  }
  
  public virtual IEnumerator  MakeBar (){
    myMesh = new Mesh();
    
    var i = 0;
    var j = 0;
    
  // Slots 0-3 are the bottom corners, 36-39 the top corners, 4+8i to 11+8i the eight bevel points
  // of corner i, and 40-55 copies of the outer bevel points so the side walls get their own UVs.
  Vector3[] vertices = new Vector3[56];
    
    vertices[0] = new Vector3(0.4f, 0, 0.4f);
    vertices[1] = new Vector3(-0.4f, 0, 0.4f);
    vertices[2] = new Vector3(-0.4f, 0, -0.4f);
    vertices[3] = new Vector3(0.4f, 0, -0.4f);
     
    
    // For endY of 3 the cap corners sit at y 3.2.
    vertices[36] = new Vector3(0.4f, endY+0.2f , 0.4f);
    vertices[37] = new Vector3(-0.4f, endY+0.2f , 0.4f);
    vertices[38] = new Vector3(-0.4f, endY+0.2f , -0.4f);
    vertices[39] = new Vector3(0.4f, endY+0.2f , -0.4f);
    
    // Each corner appends four copies from 40 on, filling every block as bottom x-face, bottom
    // z-face, top x-face, top z-face point.
    var a = 40;
    
    for(i = 0; i < 4;i++)
    {
      // j 0 and 2 build the bottom bevel from corner i, j 4 and 6 the top bevel from corner i+36;
      // the first step is 0.05 out and 0.05 up, the second 0.1 out and 0.15 up, so corner 0 slot 6
      // lands at (0.5, 0.15, 0.4).
      for(j = 0; j < 8; j+= 2)
      {
      if(j < 4)
      {
	        
	          // Odd corners swap slots so that at the bottom slot 5+8i lies on the face toward the
	          // next corner and slot 4+8i on the face from the previous one, which the inlay
	          // triangles rely on.
	          if(i % 2 == 0)
	          {
	          vertices[ (4 + 8 *i)+j] = vertices[i] + 
	              new Vector3((j >= 2? 0.1f: 0.05f)*constVariation[i], (j >= 2? 0.15f: 0.05f), 0);
	          vertices[ (5 + 8 *i)+j] = vertices[i] + 
	              new Vector3(0, (j >= 2? 0.15f: 0.05f), (j >= 2? 0.1f: 0.05f)*constVariation[i+4]);
	              
	              if(j > 1)
	              {
	                vertices[ a++] = vertices[ (4 + 8 *i)+j];
	                vertices[ a++] = vertices[ (5 + 8 *i)+j];
	              }
	              
	           }
	          else
	          {
	          vertices[ (5 + 8 *i)+j] = vertices[i] + 
	         new Vector3((j >= 2? 0.1f: 0.05f)*constVariation[i], (j >= 2? 0.15f: 0.05f), 0);
	          vertices[ (4 + 8 *i)+j] = vertices[i] + 
	              new Vector3(0, (j >= 2? 0.15f: 0.05f), (j >= 2? 0.1f: 0.05f)*constVariation[i+4]);
	              
	              if(j > 1)
	              {
	                vertices[ a++] = vertices[ (5 + 8 *i)+j];
	                vertices[ a++] = vertices[ (4 + 8 *i)+j];
	              }
	           
	          }     
	         
	         
	         
	      }
	      else
	      {	     
	        // At the top the offsets point down from the cap and the slot roles flip: slot 4+8i+j
	        // faces the next corner, matching the top inlay triangles that pair it with the next
	        // corner's slot 5.
	        if(i % 2 == 0)
	        {
	        vertices[ (5 + 8 *i)+j] = vertices[i+36] + 
	         new Vector3((j >= 6? 0.1f: 0.05f)*constVariation[i], -(j >= 6? 0.15f: 0.05f), 0);
	          vertices[ (4 + 8 *i)+j] = vertices[i+36] + 
	              new Vector3(0, -(j >= 6? 0.15f: 0.05f), (j >= 6? 0.1f: 0.05f)*constVariation[i+4]);
	              
	              if(j > 5)
	              {
	                vertices[ a++] = vertices[ (5 + 8 *i)+j];
	                vertices[ a++] = vertices[ (4 + 8 *i)+j];
	              }
	         }
	         else
	         {
	           vertices[ (4 + 8 *i)+j] = vertices[i+36] + 
	         new Vector3((j >= 6? 0.1f: 0.05f)*constVariation[i], -(j >= 6? 0.15f: 0.05f), 0);
	          vertices[ (5 + 8 *i)+j] = vertices[i+36] + 
	              new Vector3(0, -(j >= 6? 0.15f: 0.05f), (j >= 6? 0.1f: 0.05f)*constVariation[i+4]);
	              
	              if(j > 5)
	              {
	                vertices[ a++] = vertices[ (4 + 8 *i)+j];
	                vertices[ a++] = vertices[ (5 + 8 *i)+j];
	              }	           
	         }
	      }      
      }
    }
    
    // 228 indices are 76 triangles: two caps of two, four corners times two ends times seven inlay
    // triangles, and four side blocks of four.
    int[] triangles = new int[228];
 
    triangles[0] = 0;
    triangles[1] = 1;
    triangles[2] = 2;
    triangles[3] = 0;
    triangles[4] = 2;
    triangles[5] = 3;
    
    // Winding is reversed from the bottom cap so the top faces the other way.
    triangles[6] = 36;
    triangles[7] = 38;
    triangles[8] = 37;
    triangles[9] = 36;
    triangles[10] = 39;
    triangles[11] = 38;
    
     a = 12;
     
     var next =0;
     var sidePoint = 0;
     var nextSidePoint = 0;
     
     //Make inlay triangles
     
     for(i= 0;i < 4;i++)
     {
        next = i + 1;
        
        // Corner 3 wraps to corner 0 so the ring closes.
        if(next >= 4)
           next = 0;
           
        for(j = 0;j < 8;j += 4)
        {
          sidePoint = (8*i)+j;
          nextSidePoint = (8*next)+j;
        
          // Three triangles fan corner i to its first-step points and the next corner; the other
          // four join the first-step points to the second-step points within the corner and across
          // to the next corner.
          if(j < 4)
          {
            triangles[a++] = i;
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 5 + sidePoint;
            
            triangles[a++] = i;
            triangles[a++] = 4 + nextSidePoint;
            triangles[a++] = next;
            
            triangles[a++] = i;
            triangles[a++] = 5 + sidePoint;
            triangles[a++] = 4 + nextSidePoint;
            
            
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 7 + sidePoint;
            triangles[a++] = 5 + sidePoint;
            
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 6 + sidePoint;
            triangles[a++] = 7 + sidePoint;
            
            triangles[a++] = 5 + sidePoint;
            triangles[a++] = 6 + nextSidePoint;
            triangles[a++] = 4 + nextSidePoint;
            
            triangles[a++] = 5 + sidePoint;
            triangles[a++] = 7 + sidePoint;
            triangles[a++] = 6 + nextSidePoint;
          }
          else{ 
            triangles[a++] = i + 36;
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 5 + sidePoint;
            
            triangles[a++] = i + 36;
            triangles[a++] = next + 36;
            triangles[a++] = 5 + nextSidePoint;
            
            triangles[a++] = i + 36;
            triangles[a++] = 5 + nextSidePoint;
            triangles[a++] = 4 + sidePoint;
            
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 7 + sidePoint;
            triangles[a++] = 5 + sidePoint;
            
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 6 + sidePoint;
            triangles[a++] = 7 + sidePoint;
            
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 5 + nextSidePoint;
            triangles[a++] = 7 + nextSidePoint;
            
            triangles[a++] = 4 + sidePoint;
            triangles[a++] = 7 + nextSidePoint;
            triangles[a++] = 6 + sidePoint;
          }
        
        }
      
      }
    
    // Each block closes its own corner strip between its x and z points; corners 0 and 2 (i 40 and
    // 48) also join their z-face points to the next block's, corners 1 and 3 their x-face points.
    for(i= 40;i < 56;i+=4)
    {
      
      next = i + 4;
      
      if(next >= 56)
        next = 40;
        
      if(i % 8 == 0)
      {
      triangles[a++] = i;
      triangles[a++] = i+3;
      triangles[a++] = i+1;
      
      triangles[a++] = i;
      triangles[a++] = i+2;
      triangles[a++] = i+3;
      
      triangles[a++] = i+1;
      triangles[a++] = i+3;
      triangles[a++] = next+1;
      
      triangles[a++] = i+3;
      triangles[a++] = next+3;
      triangles[a++] = next+1;
      
      }
      else{
      
      triangles[a++] = i;
      triangles[a++] = i+1;
      triangles[a++] = i+3;
      

      triangles[a++] = i;
      triangles[a++] = i+3;
      triangles[a++] = i+2;
      
      triangles[a++] = i;
      triangles[a++] = i+2;
      triangles[a++] = next;
      
      triangles[a++] = i+2;
      triangles[a++] = next+2;
      triangles[a++] = next;
      
      }
    }
      
    var isOuterPair = true;
    
    Vector2[] uv = new Vector2[56];
    
    for(i=0;i < 40;i++)
    {
      // Cap corners and bevel points get radial UVs from their xz direction, so each corner maps
      // to the diagonal at the same radius.
      if(i < 4 || i > 35)
      {
      uv[i] = new Vector2(vertices[i].x, vertices[i].z).normalized * 0.06f;
      }
      else{
        // isOuterPair alternates between pairs. Inner pairs such as 4-5 get radius 0.07
        // and outer pairs such as 6-7 get 0.09.
        if(i % 2 == 0)
          isOuterPair =  !isOuterPair;
          
      uv[i] = new Vector2(vertices[i].x, vertices[i].z).normalized * ((isOuterPair == false? 0.07f: 0.09f));
      }
      
   }  
    
    // v runs 0, 0.2, 0.4, 0.2 over the four blocks, so the step from the last block back to the
    // first also spans 0.2 instead of jumping.
    float ourVPos = 0;
    
    
   for(i=40;i < 56;i+= 4)
  {        
       uv[i] = new Vector2(0, ourVPos);
       uv[i+1] = new Vector2(0, 0.05f + ourVPos);
       uv[i+2] = new Vector2(endY*0.1f, ourVPos);
       uv[i+3] = new Vector2(endY*0.1f, 0.05f + ourVPos);
       
       if(i < 48)
         ourVPos += 0.2f;
       else
         ourVPos -= 0.2f;
  }
 
 myMesh.vertices = vertices;
 myMesh.triangles = triangles;
 myMesh.uv = uv;
 // Normals are needed first because the tangents are orthogonalised against them.
 myMesh.RecalculateNormals();
 
  // calculate tangents
  var myNormals = myMesh.normals;
  var tan1 = new Vector3[56];
  var tan2 = new Vector3[56];
  
  var tangents = new Vector4[56];
     var v1i = default(int);
  var v2i = default(int);
  var v3i = default(int);
    var v1 = default(Vector3);
  var v2 = default(Vector3);
  var v3 = default(Vector3);
  var w1 = default(Vector2);
  var w2 = default(Vector2);
  var w3 = default(Vector2);
  var sdir = default(Vector3);
  var tdir = default(Vector3);
  var x1 = default(float);
  var x2 = default(float);
  var y1 = default(float);
  var y2 = default(float);
  var z1 = default(float);
  var z2 = default(float);
  var s1 = default(float);
  var s2 = default(float);
  var t1 = default(float);
  var t2 = default(float);   
  var r = default(float);
  
  // For each triangle, solves the edge vectors against the UV deltas for the directions in which u
  // (sdir) and v (tdir) grow, and adds them to all three vertices.
  for (i = 0; i < 228; i += 3)
  {
    v1i = triangles[i + 0];
    v2i = triangles[i + 1];
    v3i = triangles[i + 2];
    
    v1 = vertices[v1i];
    v2 = vertices[v2i];
    v3 = vertices[v3i];
    
    w1 = uv[v1i];
    w2 = uv[v2i];
    w3 = uv[v3i];
    
    x1= v2.x-v1.x;
    x2= v3.x-v1.x;
    y1= v2.y-v1.y;
    y2= v3.y-v1.y;
    z1= v2.z-v1.z;
    z2= v3.z-v1.z;
    
    s1= w2.x-w1.x;
    s2= w3.x-w1.x;
    t1= w2.y-w1.y;
    t2= w3.y-w1.y;
    
    r = 1.0f/ (s1*t2 - s2*t1);

    sdir = new Vector3(
                 (t2*x1-t1*x2)*r,
                 (t2*y1-t1*y2)*r,
                 (t2*z1-t1*z2)*r
                 );
    
    tdir = new Vector3(
                 (s1*x2-s2*x1)*r,
                 (s1*y2-s2*y1)*r,
                 (s1*z2-s2*z1)*r
                 );
    
    tan1[v1i] += sdir;
    tan1[v2i] += sdir;
    tan1[v3i] += sdir;
    
    tan2[v1i] += tdir;
    tan2[v2i] += tdir;
    tan2[v3i] += tdir;
  }
  
  
  for (i = 0; i < 56; ++i)
  {
    
    var t = tan1[i];
    var n = myNormals[i];
    
    // Removes the normal component from the summed u direction and normalises both; w is -1 where
    // the UV mapping is mirrored relative to cross(n, t).
    Vector3.OrthoNormalize( ref n ,ref t);
    tangents[i].x = t.x;
    tangents[i].y = t.y;
    tangents[i].z = t.z;
    tangents[i].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) >= 0.0f) ? 1.0f : -1.0f;
    
    
  }
  
  myMesh.tangents = tangents;
    
  
 
 
 
 // One mesh object backs both rendering and collision.
 myFilter.mesh = myMesh;
 myCollider.sharedMesh = myMesh;
 
 // The mesh is assigned before this yield, which only lets the coroutine finish on a later frame.
 yield return null;
  
  }

}
