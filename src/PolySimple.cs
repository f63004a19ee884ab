/*
 * Holds one quad: four corners, UVs, heights and a level, tagged with a material index. The sized
 * constructor places the quad in a 20-unit sub-cell of a larger object and rescales x and z to be
 * local to that sub-cell. Flatten lowers a terrain height array under a triangle by casting a
 * vertical ray at each heightmap sample in the triangle's padded bounds and writing the normalized
 * hit height.
 */
using UnityEngine;

public class PolySimple  {
	
	public int MaterialIndex;
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
	public Vector2 uv0;
	public Vector2 uv1;
	public Vector2 uv2;
	public Vector2 uv3;
	public int Level;
	public int Height0;
	public int Height1;
	public int Height2;
	public int Height3;	
	public short SubCellX;
	public short SubCellZ;

	/// <summary>
	/// The remap runs only when neither size is 20, and y is never changed. The midpoint of
	/// diagonal p0–p2, times the size, picks a clamped 20-unit sub-cell, and each corner becomes
	/// coord*cellCount minus the sub-cell index. For example, with size 60, ap0.x 0.5 and ap2.x
	/// 0.7: xo is 36, CellCountX is 3, SubCellX is 1, and p0.x becomes 0.5.
	/// </summary>
	public PolySimple(int aMaterialIndex,Vector3 ap0,Vector3 ap1,Vector3 ap2,Vector3 ap3,Vector2 auv0,Vector2 auv1,Vector2 auv2,Vector2 auv3,int aLevel,
	int aHeight0,int aHeight1,int aHeight2,int aHeight3,int ObjectSizeX,int ObjectSizeZ)
	{
		MaterialIndex=aMaterialIndex;
		p0=ap0;
		p1=ap1;
		p2=ap2;
		p3=ap3;
		uv0=auv0;
		uv1=auv1;
		uv2=auv2;
		uv3=auv3;
		Level=aLevel;
		Height0=aHeight0;
		Height1=aHeight1;
		Height2=aHeight2;
		Height3=aHeight3;
		SubCellX=0;
		SubCellZ=0;

		if(ObjectSizeX!=20 && ObjectSizeZ!=20)
		{
		float xo=(ap0.x+ap2.x)*0.5f*ObjectSizeX;
		float zo=(ap0.z+ap2.z)*0.5f*ObjectSizeZ;

		int CellCountX=ObjectSizeX/20;
		int CellCountZ=ObjectSizeZ/20;

		SubCellX= (short)(xo/20);
		SubCellZ= (short)(zo/20);
		if(SubCellX<0)
			SubCellX=0;
		if(SubCellZ<0)
			SubCellZ=0;
		if(SubCellX>CellCountX-1)
			SubCellX= (short)(CellCountX-1);
		if(SubCellZ>CellCountZ-1)
			SubCellZ= (short)(CellCountZ-1);

		p0.x=ap0.x*CellCountX-SubCellX;
		p1.x=ap1.x*CellCountX-SubCellX;
		p2.x=ap2.x*CellCountX-SubCellX;
		p3.x=ap3.x*CellCountX-SubCellX;
		p0.z=ap0.z*CellCountZ-SubCellZ;
		p1.z=ap1.z*CellCountZ-SubCellZ;
		p2.z=ap2.z*CellCountZ-SubCellZ;
		p3.z=ap3.z*CellCountZ-SubCellZ;

		}
	}
		/// <summary>
		/// Stores the corners as given, with sub-cell 0 and no rescaling.
		/// </summary>
		public PolySimple(int aMaterialIndex,Vector3 ap0,Vector3 ap1,Vector3 ap2,Vector3 ap3,Vector2 auv0,Vector2 auv1,Vector2 auv2,Vector2 auv3,int aLevel,
	int aHeight0,int aHeight1,int aHeight2,int aHeight3)
	{
		MaterialIndex=aMaterialIndex;
		p0=ap0;
		p1=ap1;
		p2=ap2;
		p3=ap3;
		uv0=auv0;
		uv1=auv1;
		uv2=auv2;
		uv3=auv3;
		Level=aLevel;
		Height0=aHeight0;
		Height1=aHeight1;
		Height2=aHeight2;
		Height3=aHeight3;
			SubCellX=0;
			SubCellZ=0;


	}

/// <summary>
/// Intersects a ray with the triangle's plane, then tests the parametric coords s and t of the hit
/// point. It returns the hit height, or -20000 for a degenerate triangle, a parallel ray, a plane
/// behind the origin, or a point outside the triangle. Example: triangle (0,0,0), (10,0,0),
/// (0,0,10) and a ray from (2,5000,3) going down give r=0.5, s=0.2 and t=0.3, so the result is 0.
/// </summary>
private static float TriangleRayIntersection(Vector3 A, Vector3 B, Vector3 C,
 Vector3 line, Vector3 dir)
 {
     Vector3 u, v, n;              // triangle vectors
     Vector3 w0, w;           // ray vectors
     float     r, a, b;              // params to calc ray-plane intersect
	  Vector3 I;



     // get triangle edge vectors and plane normal
     u = B - A;
     v = C - A;
     n = Vector3.Cross(u, v);     
     if (n == Vector3.zero)            // triangle is degenerate
         return -20000.0f;                 // do not deal with this case
 
     w0 = line - A;
     a = -Vector3.Dot(n,w0);
     b = Vector3.Dot(n,dir);
     if (Mathf.Abs(b) < 0.00001) {     // ray is  parallel to triangle plane
         if (a == 0)                 // ray lies in triangle plane
             return -20000.0f;
         else return -20000.0f;              // ray disjoint from plane
     }
     // get intersect point of ray with triangle plane
     r = a / b;
    // r has no upper bound, so dir only sets the direction, not a maximum distance.
    if (r < 0.0f)                   // ray goes away from triangle
         return -20000.0f;                   // => no intersect
 
     I = line + r * dir;           // intersect point of ray and plane
 
    // is I inside T?
     float    uu, uv, vv, wu, wv, D;
     uu = Vector3.Dot(u,u);
     uv = Vector3.Dot(u,v);
     vv = Vector3.Dot(v,v);
     w = I - A;
     wu = Vector3.Dot(w,u);
     wv = Vector3.Dot(w,v);
     // D equals minus the squared length of u×v, so it is nonzero here, because degenerate
     // triangles returned above.
     D = uv * uv - uu * vv;
 
     // get and test parametric coords
     float s, t;
     s = (uv * wv - vv * wu) / D;
     if (s < 0.0 || s > 1.0)        // I is outside T
         return -20000.0f;
     t = (uv * wu - uu * wv) / D;
     if (t < 0.0 || (s + t) > 1.0)  // I is outside T
         return -20000.0f;
 
     return I.y;                      // I is in T
 }

	/// <summary>
	/// The triangle is moved into terrain-local space and 0.4 units lower. Its x/z bounds are
	/// padded by 10 units, and each heightmap sample inside them is tested with a ray cast down
	/// from y=5000. Only the passed array changes, never the terrain itself. Entries are written as
	/// heights[z,x], only where the hit height is at least 0.09 and the sample lies inside the
	/// heightmap.
	/// </summary>
	public void Flatten(Vector3 r0,Vector3 r1,Vector3 r2,Terrain terr,float[,] heights)
	{
		int w=terr.terrainData.heightmapWidth;
		int hm=terr.terrainData.heightmapHeight;

		r0=r0-new Vector3(terr.transform.position.x,terr.transform.position.y+0.4f,terr.transform.position.z);
		r1=r1-new Vector3(terr.transform.position.x,terr.transform.position.y+0.4f,terr.transform.position.z);
		r2=r2-new Vector3(terr.transform.position.x,terr.transform.position.y+0.4f,terr.transform.position.z);

		float minx,minz,maxx,maxz,cx,cz;
		minx=r0.x;minz=r0.z;
		maxx=r0.x;maxz=r0.z;
		if(r1.x<minx)minx=r1.x;
		if(r2.x<minx)minx=r2.x;
		if(r1.z<minz)minz=r1.z;
		if(r2.z<minz)minz=r2.z;
	
		if(r1.x>maxx)maxx=r1.x;
		if(r2.x>maxx)maxx=r2.x;
		if(r1.z>maxz)maxz=r1.z;
		if(r2.z>maxz)maxz=r2.z;

		cx=0.5f*(minx+maxx);
		cz=0.5f*(minz+maxz);

		float h1,h2,h3;
		h1=0;
		h2=0;
		h3=0;
		float h;

		 Vector3 org,dir;
		 org.x=10;
		org.y=5000;
		org.z=10;
		dir.x=0;
		dir.y=-10000;
		dir.z=0;
		
		
		
		minx=minx-10;
		minz=minz-10;
		maxx=maxx+10;
		maxz=maxz+10;
		for(int i=(int)(minx/terr.terrainData.heightmapScale.x);i<=(int)(maxx/terr.terrainData.heightmapScale.x);i++)
			{
					for(int j=(int)(minz/terr.terrainData.heightmapScale.z);j<=(int)(maxz/terr.terrainData.heightmapScale.z);j++)
					{

						h=-19000;
						org.x=i*terr.terrainData.heightmapScale.x;
						org.z=j*terr.terrainData.heightmapScale.z;
						h1=TriangleRayIntersection(r0,r1,r2,org,dir);

						org.x=i*terr.terrainData.heightmapScale.x-.1f;
						org.z=j*terr.terrainData.heightmapScale.z-.1f;
						h2=TriangleRayIntersection(r0,r1,r2,org,dir);

						org.x=i*terr.terrainData.heightmapScale.x+.1f;
						org.z=j*terr.terrainData.heightmapScale.z+.1f;
						h3=TriangleRayIntersection(r0,r1,r2,org,dir);			

						
				if(h1>-10000.0f) 
						h=h1;

				if(h==-19000)
				{
					continue;
				}
				
				int x=i;
				int z=j;

					if(x>=0 && z>=0 && x<w && z<hm && h>=0.09f)
					{
					// This works out to (h-0.05)/heightmapScale.y; for example, h=30.05 and a
					// scale of 600 give 0.05. Negative results become 1, and the check below drops
					// them, so only values in [0,1) are written.
					float newh=((h-0.05f)*0.01f/(terr.terrainData.heightmapScale.y/100f));
				if(newh<0.0f)
					newh=1.0f;
					if(newh<1.0f)
					{
					heights[z,x]=newh;
					
					}

					}
				}
			}
	}
	
	
	
	public void FlattenOld(Vector3 r0,Vector3 r1,Vector3 r2,Terrain terr,float[,] heights)
	{
		return;
	}
}
