/*
 * Collects triangle vertices and UVs in flat lists, where every three entries form one triangle.
 * Finalize turns them into a static child GameObject with a mesh, then clears the lists for reuse.
 * On first use it loads the named material from Resources and picks its shader by material index.
 * The static PolyCount adds up triangle counts per material index across all instances, and the
 * static SimpleShader is overwritten by every Finalize that loads a shader.
 */
using UnityEngine;
using System.Collections.Generic;

public class  MaterialBufferx  {

	/// <summary>
	/// vectorlist and uvlist run in parallel, one entry per vertex. Finalize reads uvlist at every
	/// index it reads from vectorlist, so uvlist must be at least as long as the whole triangles in
	/// vectorlist.
	/// </summary>
	public List<Vector3> vectorlist = new List<Vector3>();
	public List<Vector2> uvlist = new List<Vector2>();
	public List<PolySimple> Polys=new List<PolySimple>();
	
	public int Triangles;
	public int MaterialIndex;
	public int MakeCollider;
	public int WrappingMode;
	public string MaterialName;
	
	/// <summary>
	/// Kp is written into the object name with no decimals, then reset to 0 after each Finalize
	/// that builds a mesh.
	/// </summary>
	public float Kp;
	
	public Material Mat;
		
	public static Shader SimpleShader=null;
	/// <summary>
	/// PolyCount is indexed by MaterialIndex, so any buffer that builds a mesh needs an index below
	/// 200, or Finalize throws.
	/// </summary>
	public static int[] PolyCount=new int[200];

	public MaterialBufferx(int aMaterialIndex,int aMakeCollider,int aWrappingMode,string aMaterialName)
	{
		MaterialIndex =  aMaterialIndex;
		MaterialName = aMaterialName;
		MakeCollider =  aMakeCollider;
		WrappingMode = aWrappingMode;
	}
	
	public void Finalize1()
	{
		Debug.Log("Hop");
	}
	
	
	
	/// <summary>
	/// Index 6 returns before the lists are cleared, so its data stays. Buffers with no whole
	/// triangle or an index of 0 or less build nothing, but their lists are still cleared.
	/// </summary>
	public void Finalize(GameObject parentObject,Vector3 center)
	{
		if(MaterialIndex==6)
			return;
			
	        // Integer division drops a trailing partial triangle. For example, 7 vertices give 2
	        // triangles and the seventh vertex is ignored.
	        int Triangles = vectorlist.Count /  3 ;
			
			if(Triangles>0 && MaterialIndex>0)
			{
				GameObject go = new GameObject("WorldElementMat_"+MaterialIndex+"_"+Kp.ToString("0")+" Tris="+Triangles);
				go.transform.position = center;
				go.transform.parent=parentObject.transform;
				go.isStatic=true;

				// RoadElement2 requires a MeshCollider, MeshRenderer and MeshFilter, so adding it
				// creates all three. That is why the GetComponent calls here and below find them.
				go.AddComponent<RoadElement2>();
				MeshFilter meshFilter = go.GetComponent<MeshFilter>();
				meshFilter.mesh= new Mesh();
					
				// The material is loaded once per buffer and reused by later Finalize calls.
				if(Mat==null)
				{
					Mat= Resources.Load(MaterialName, typeof(Material)) as Material;
				}
				// A material that does not load leaves the renderer without one, as in MaterialBuffery.
				if(Mat!=null)
				{
					// Every material first gets Mobile/Diffuse. The index checks below replace it
					// for particular materials, and since they test distinct indices, at most one
					// of them applies.
					SimpleShader=Shader.Find("Mobile/Diffuse");
					Mat.shader=SimpleShader;

				
					if(MaterialIndex==25)
					{
					SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixFence");
					Mat.shader=SimpleShader;
					}
					
					if(MaterialIndex==30)
					{
					SimpleShader=Shader.Find("Mobile/Particles/Fensania Alpha Fence");
					SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixWood");
						
						Mat.shader=SimpleShader;
					}
					if(MaterialIndex==29)
					{
						SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixWood");
						Mat.shader=SimpleShader;
					}

					if(MaterialIndex==66)
					{
						SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixTrees");
						Mat.shader=SimpleShader;
					}
					if(MaterialIndex==67)
					{
						
						SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixGrass");
						Mat.shader=SimpleShader;
					}
					if(MaterialIndex==113 || MaterialIndex==52)
					{
						SimpleShader=Shader.Find("Mobile/Particles/Fensania Alpha Blended");
						Mat.shader=SimpleShader;
					}
					if(MaterialIndex==16)
					{
						SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixFence");
						Mat.shader=SimpleShader;
					}

					if(MaterialIndex==59)
					{
						SimpleShader=Shader.Find("Mobile/Particles/Fensania Alpha Tree");
						Mat.shader=SimpleShader;
					}
					if(MaterialIndex==81 || MaterialIndex==82 || MaterialIndex==80)
					{
						SimpleShader=Shader.Find("Mobile/Particles/Additive");
						Mat.shader=SimpleShader;
					}
				}

				Kp=0;

				go.GetComponent<Renderer>().material=Mat;

                // The mesh assigned above normally comes back as sharedMesh. The null check
                // rebuilds it if it does not.
                Mesh mesh = meshFilter.sharedMesh;
 				if(mesh==null)
 				{
				meshFilter.mesh= new Mesh();
                mesh = meshFilter.sharedMesh;
				}
				mesh.Clear();

                // Vertices are not shared between triangles: each triangle owns three consecutive
                // vertices, and the index array is simply 0, 1, 2 … n-1. RecalculateNormals
                // therefore gives each triangle flat normals.
                Vector3[] newVertices = new Vector3[Triangles*3];

                int[] newTriangles = new int[Triangles*3];
                Vector2[] newUVs = new Vector2[Triangles*3];
				// This adds to a running total for the material and is never reset here.
				PolyCount[MaterialIndex]+=Triangles;
                for(int i=0; i < Triangles; i++) 
                {
                    newVertices[(i*3)] = vectorlist[(i*3)];
                    newVertices[(i*3)+1] = vectorlist[(i*3)+1];
                    newVertices[(i*3)+2] = vectorlist[(i*3)+2];
                }

                for (int i = 0; i < Triangles; i++)
                 {
                                newUVs[(i * 3)] = uvlist[(i * 3)];
                                newUVs[(i * 3) + 1] = uvlist[(i * 3) + 1];
                                newUVs[(i * 3) + 2] = uvlist[(i * 3) + 2];
                 }
				
                for(int i=0; i < Triangles; i++) 
                {
                    newTriangles[(i*3)] = (i*3);
                    newTriangles[(i*3)+1] =(i*3)+1;
                    newTriangles[(i*3)+2] = (i*3)+2;
                }

                mesh.vertices = newVertices;
                mesh.triangles = newTriangles;
                mesh.uv=newUVs;
				mesh.RecalculateNormals();
                mesh.RecalculateBounds();
                mesh.Optimize();


                // For index 2 the mesh is still built and can still feed the collider, but it is
                // not drawn.
                if(MaterialIndex==2)
                                    go.GetComponent<Renderer>().enabled=false;

				// MakeCollider equal to 1 shares the same mesh with the MeshCollider that
				// RoadElement2 brought in.
				if(MakeCollider==1)
				{
                    MeshCollider meshCollider = go.GetComponent<MeshCollider>();
                    meshCollider.sharedMesh = mesh ;
				}


			}
		// The lists are cleared whether or not an object was built, so the buffer can be filled
		// again.
		vectorlist.Clear();
		uvlist.Clear();
	}
}
