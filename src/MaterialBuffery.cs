/*
 * Keeps a per-material mesh for one cluster that persists across updates. Vertices, UVs and cell
 * keys in wlist build up in lists. Finalize creates the cluster's GameObject, renderer and filter
 * on its first call only, rebuilds the triangle index list and marks DoApply. Apply uploads the
 * lists into a dynamic mesh only when DoApply is set, and it needs the meshFilter that Finalize
 * creates, so Finalize must run first. Deleting a cell collapses its vertices to the origin
 * instead of removing them, so every index stays aligned. The static tables hold names, collider
 * flags and loaded materials per material index, so each material loads once for all buffers.
 */
using UnityEngine;
using System.Collections.Generic;

public class  MaterialBuffery  {

	/// <summary>
	/// meshverticeslist and meshuvlist run in parallel per vertex, with three consecutive vertices
	/// per triangle.
	/// </summary>
	public List<Vector3> meshverticeslist = new List<Vector3>(256);
	public List<int> meshtriangleslist = new List<int>(256);
	public List<Vector2> meshuvlist = new List<Vector2>(256);
	public Vector3 Position;
	
	public Vector3 screenPoint;
	
	/// <summary>
	/// wlist holds the cell key 1024*x+z for an entry, or -1 once that entry is deleted.
	/// DeleteTrianglesInCell reads it per triangle, while DeleteTrianglesInCell3 reads it per
	/// vertex.
	/// </summary>
	public List<int> wlist = new List<int>(256);
	public int Triangles;
	public int MaterialIndex;
	public int MakeCollider;
	public int WrappingMode;
	public string MaterialName;
	private static Vector3 Vector3zero=Vector3.zero;
	public float Kp;
	private Mesh mesh;
	public static int[] PolyCount=new int[600];
	public int TriangleCount;
	/// <summary>
	/// DoApply is 1 when the lists have changed since the last upload. Finalize and the delete
	/// methods set it, and Apply clears it.
	/// </summary>
	public int DoApply;
	/// <summary>
	/// These static tables are shared by all buffers and indexed by material index, so indices must
	/// be below 200.
	/// </summary>
	public static string[] MaterialNames=new string[200];

	public int Modified;

	public static Material[] MaterialList=new Material[200];
	public static int[] MakeColliders=new int[200];
	
	public MeshRenderer meshRenderer;
	public MeshFilter meshFilter;

	public GameObject gameObject;

	/// <summary>
	/// A cell's key is 1024*x+z; for example, x=3 and z=5 give 3077. Matching triangles get all
	/// three vertices set to the origin, which leaves a zero-area triangle that draws nothing while
	/// list positions stay unchanged. The method returns how many triangles it hit. A second call
	/// for the same cell returns 0, because hit entries become -1.
	/// </summary>
	public int DeleteTrianglesInCell(int x,int z)
	{
		int remcnt=0;
		int cnt=wlist.Count;
		
		for(int i=0;i<cnt;i++)
		{
			if(wlist[i]==(1024*x+z))
			{
				meshverticeslist[i*3+0]=  MaterialBuffery.Vector3zero;
				meshverticeslist[i*3+1]=  MaterialBuffery.Vector3zero;
				meshverticeslist[i*3+2]=  MaterialBuffery.Vector3zero;
				wlist[i]=-1;
				remcnt++;
			}
		}

		if(remcnt>0)
			DoApply=1;

		return remcnt;
 	}
	
	/// <summary>
	/// This version loops over the vertex count and zeroes one vertex per matching wlist entry, so
	/// wlist needs at least one entry per vertex.
	/// </summary>
	public int DeleteTrianglesInCell3(int x,int z)
	{
		int remcnt=0;
		int cnt=meshverticeslist.Count;
		
		for(int i=0;i<cnt;i++)
		{
			if(wlist[i]==(1024*x+z))
			{
				meshverticeslist[i]=  MaterialBuffery.Vector3zero;
				wlist[i]=-1;
				remcnt++;
			}
		}
		if(remcnt>0)
			DoApply=1;

		return remcnt;
 	}

	/// <summary>
	/// The name and collider flag go into the static tables before loading, because
	/// LoadMaterialAndShader looks the name up there. A material already cached for this index is
	/// kept, even if this constructor passes a different name.
	/// </summary>
	public MaterialBuffery(int aMaterialIndex,int aMakeCollider,int aWrappingMode,string aMaterialName)
	{
		MaterialIndex =  aMaterialIndex;
		MaterialName = aMaterialName;
		MakeCollider =  aMakeCollider;
		WrappingMode = aWrappingMode;
		
		MaterialNames[aMaterialIndex]=aMaterialName;
		MakeColliders[aMaterialIndex]= aMakeCollider;
		
		Debug.Log("$$$$ Constructor for material "+aMaterialIndex);
	
		if(MaterialList[aMaterialIndex]==null)
		{
			LoadMaterialAndShader(MaterialIndex);
		}
	}
	/// <summary>
	/// This constructor leaves the static tables untouched. If Finalize has to load the material,
	/// it uses whatever name MaterialNames already holds for the index.
	/// </summary>
	public MaterialBuffery(int aMaterialIndex)
	{
		MaterialIndex =  aMaterialIndex;	
	}
	
	
	/// <summary>
	/// Loads the material by its registered name and gives it Mobile/Diffuse, and some indices then
	/// get a particular shader. If loading fails, the slot stays null, so a later Finalize tries
	/// again.
	/// </summary>
	static void LoadMaterialAndShader(int MaterialIndex)
	{
		Shader SimpleShader=null;
				
		MaterialList[MaterialIndex]= Resources.Load(MaterialNames[MaterialIndex], typeof(Material)) as Material;
		SimpleShader=Shader.Find("Mobile/Diffuse");
		
		if(SimpleShader==null)
		{
			Debug.Log("$$$$ Simple shader is null");
		}
		if(MaterialList[MaterialIndex]==null)
		{
			Debug.Log("$$$$ MaterialList[MaterialIndex] is null");
		}

		if(MaterialList[MaterialIndex]==null)
			return;


		Debug.Log("$$$$ Load material "+MaterialNames[MaterialIndex]+" ("+MaterialIndex+")");
		MaterialList[MaterialIndex].shader=SimpleShader;


		if(MaterialIndex==25)
		{
			SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixFence");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		
		if(MaterialIndex==30)
		{
			SimpleShader=Shader.Find("Mobile/Particles/Fensania Alpha Fence");
			SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixWood");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		if(MaterialIndex==29)
		{
			SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixWood");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}

		if(MaterialIndex==66)
		{
			SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixTrees");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		if(MaterialIndex==67)
		{
			SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixGrass");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		if(MaterialIndex==113 || MaterialIndex==52)
		{
			SimpleShader=Shader.Find("Mobile/Particles/Fensania Alpha Blended");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		if(MaterialIndex==16 || MaterialIndex==35)
		{
			SimpleShader=Shader.Find("Mobile/Particles/FensaniaFixFence");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		if(MaterialIndex==59)
		{
			SimpleShader=Shader.Find("Mobile/Particles/Fensania Alpha Tree");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
		if(MaterialIndex==81 || MaterialIndex==82 || MaterialIndex==80)
		{
			// Indices 80 to 82 get Fensania Light here, where MaterialBufferx assigns Additive.
			SimpleShader=Shader.Find("Mobile/Particles/Fensania Light");
			MaterialList[MaterialIndex].shader=SimpleShader;
		}
	}
	
	/// <summary>
	/// x and z only set Position, at 20 units per cell and a height of 10. cx and cz only name the
	/// object. The GameObject and its components are created on the first call only and reused
	/// after that.
	/// </summary>
	public void Finalize(GameObject parentObject,Vector3 center,int x,int z,int cx,int cz)
	{
			// Position is set before the early returns, so it is updated even for skipped indices.
			Position=new Vector3(x*20f,10f,z*20f);

		if(MaterialIndex==6)
			return;
			
		if(MaterialIndex<0)
			return;

		
		Modified=0;

		if(meshFilter==null)
		{
			string gocode="Cluster_"+MaterialIndex+"_"+cx+"_"+cz;
			 gameObject = new GameObject(gocode);
			gameObject.transform.position = center;
			gameObject.transform.parent=parentObject.transform;
			gameObject.isStatic=true;

			if(MaterialList[MaterialIndex]==null)
			{
				LoadMaterialAndShader(MaterialIndex);
			}

			// GetComponent comes first and AddComponent only as a fallback. A fresh GameObject has
			// neither component, so both get added.
			if(meshRenderer==null)
				meshRenderer=gameObject.GetComponent<MeshRenderer>();
			if(meshRenderer==null)
				meshRenderer=gameObject.AddComponent<MeshRenderer>();
			meshRenderer.material=MaterialList[MaterialIndex];
			meshRenderer.shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
			meshRenderer.receiveShadows=false;
			meshRenderer.useLightProbes=false;
			meshRenderer.reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;
			
			Kp=0;

			if(meshFilter==null)
				meshFilter = gameObject.GetComponent<MeshFilter>();
			if(meshFilter==null)
				meshFilter = gameObject.AddComponent<MeshFilter>();
		}

			// Index 0 gets an object but no triangles and no upload request.
			if(MaterialIndex>0)
			{
				DoApply=1;
				meshtriangleslist.Clear();

				// The index list is rebuilt from scratch as 0 … 3n-1. For example, 9 vertices give
				// 0 to 8, and any vertices beyond the last whole triangle get no index.
				TriangleCount= meshverticeslist.Count /  3 ;
                for (int i=0; i < TriangleCount; i++) 
                {
						meshtriangleslist.Add(i * 3+0);
						meshtriangleslist.Add(i * 3+1);
						meshtriangleslist.Add(i * 3+2);
                }

               
				if(TriangleCount>0 && MaterialIndex==2)
                                    gameObject.GetComponent<Renderer>().enabled=false;
				
			}
	}

	/// <summary>
	/// When the mesh is first created, it needs the meshFilter that Finalize made. MarkDynamic is
	/// set because the same mesh is rewritten on every upload.
	/// </summary>
	public void Apply()
	{
		if(DoApply==0)
		return;
		
		if(mesh==null)
 		{
		meshFilter.mesh= new Mesh();
		meshFilter.mesh.MarkDynamic();
        mesh = meshFilter.sharedMesh;
		}
		mesh.Clear();
		
		// Going over 60000 vertices only logs a message; the data is still uploaded.
		if(meshverticeslist.Count>60000)
		Debug.Log("Material "+MaterialIndex+" Has too many vertices "+meshverticeslist.Count);
		
		mesh.SetVertices(meshverticeslist);
		// Triangle indices are checked against the vertex count, so the vertices must be set
		// first.
		mesh.SetTriangles(meshtriangleslist,0);
		mesh.SetUVs(0,meshuvlist);
		mesh.RecalculateNormals();
        mesh.RecalculateBounds();
		
		DoApply=0;
	}
}
