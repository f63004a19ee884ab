/*
 * Keeps the editor map as two arrays of codes and rotations, and turns each placed code into
 * triangles in buffers kept per material and cluster. Cell files are read as lines of
 * semicolon-separated fields and parsed once into the static CellSource cache. SetCell clears the
 * cell's old triangles from every buffer of its cluster, appends two triangles for each matching
 * poly, and finalizes only the buffers it touched; Update applies all buffers each frame. World
 * and camera files use the same line format: LoadWorld reads the size first, recreates the map,
 * then replays each cell line through SetCell. The arrays exist only once CreateNewMap has run,
 * which Awake does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// The editor's world on "_Scene": a map of SizeX by SizeY cells of 20 units, each holding a cell
/// code and a rotation, built into one MaterialBuffery per material and cluster of 25 by 25 cells.
/// A code below 10000 is a whole cell file; a larger one is the part code % 100, code / 100 % 100
/// of the object code / 10000.
/// </summary>
public class WorldGenerator : MonoBehaviour
{
	public string WorldFileName = "World";
	public int SizeX = 100;
	public int SizeY = 100;
	/// <summary>
	/// Set only by a LoadWorld call that found its file.
	/// </summary>
	public TextAsset LastLoadedWorld;

	/// <summary>
	/// Cell files by index, loaded once by LoadCellSourceByIndex.
	/// </summary>
	public static CellSource[] CellSource = new CellSource[10000];

	/// <summary>
	/// Indexed [x, z]. Both arrays are created, all zero, by CreateNewMap, so neither exists before
	/// Awake.
	/// </summary>
	private int[,] Cells;
	private int[,] Rotations;
	/// <summary>
	/// Keyed by material index and cluster x and z, where a cluster is cell / 25. SetCell creates
	/// entries on first use, and RefreshMap removes them all.
	/// </summary>
	private Dictionary<(int, int, int), MaterialBuffery> Buffers = new Dictionary<(int, int, int), MaterialBuffery>();

	void Awake()
	{
		CreateNewMap();
	}

	/// <summary>
	/// Every buffer is applied on each frame, whether it changed or not.
	/// </summary>
	void Update()
	{
		foreach (MaterialBuffery buffer in Buffers.Values)
		{
			buffer.Apply();
		}
	}

	public void LoadCellSourceByIndex(int index)
	{
		// Only a parsed file is stored, so a missing file is looked up again on each call.
		if (CellSource[index] != null)
			return;
		// The index is padded to four digits, so 7 reads Cells/Cell0007.
		string name = "Cells/Cell" + index.ToString("0000");
		TextAsset asset = (TextAsset)Resources.Load(name, typeof(TextAsset));
		if (asset == null)
		{
			Debug.Log("Cell file " + name + " is missing");
			return;
		}
		CellSource source = new CellSource();
		// Lines are handled in file order, and lines of other kinds are skipped. A size line
		// counts only for polys after it, because each poly is given the size in force when it is
		// read.
		foreach (string[] f in Fields(asset.text))
		{
			if (f[0] == "size")
			{
				source.ObjectSizeX = int.Parse(f[1]);
				source.ObjectSizeZ = int.Parse(f[2]);
			}
			else if (f[0] == "material")
			{
				// The whole line is kept, and SetCell later passes its fields 2, 3 and 4 to
				// MaterialBuffery.
				source.Materials[int.Parse(f[1])] = f;
			}
			else if (f[0] == "poly")
			{
				// After the material index in field 1 come 20 numbers: four corners of x, y and z,
				// then four uv pairs.
				float[] v = Floats(f, 2, 20);
				source.Polys.Add(new PolySimple(int.Parse(f[1]),
					new Vector3(v[0], v[1], v[2]), new Vector3(v[3], v[4], v[5]), new Vector3(v[6], v[7], v[8]), new Vector3(v[9], v[10], v[11]),
					new Vector2(v[12], v[13]), new Vector2(v[14], v[15]), new Vector2(v[16], v[17]), new Vector2(v[18], v[19]),
					0, 0, 0, 0, 0, source.ObjectSizeX, source.ObjectSizeZ));
			}
		}
		CellSource[index] = source;
	}

	static IEnumerable<string[]> Fields(string text)
	{
		// Trim also removes a carriage return, so files with Windows line ends split the same way;
		// blank lines give no fields.
		foreach (string line in text.Split('\n'))
		{
			if (line.Trim() != string.Empty)
				yield return line.Trim().Split(';');
		}
	}

	static float[] Floats(string[] f, int first, int count)
	{
		float[] v = new float[count];
		for (int i = 0; i < count; i++)
			v[i] = float.Parse(f[first + i], CultureInfo.InvariantCulture);
		return v;
	}

	public int GetCell(int x, int z)
	{
		// Off the map a cell reads as 0, the same as an empty cell.
		return OnMap(x, z) ? Cells[x, z] : 0;
	}

	public int GetRotation(int x, int z)
	{
		return OnMap(x, z) ? Rotations[x, z] : 0;
	}

	bool OnMap(int x, int z)
	{
		return x >= 0 && z >= 0 && x < SizeX && z < SizeY;
	}

	public void SetCell(int x, int z, int code, int rotation)
	{
		if (!OnMap(x, z))
			return;
		Cells[x, z] = code;
		Rotations[x, z] = rotation;
		// Clusters are 25 cells on a side, so cell (57, 3) falls in cluster (2, 0).
		int cx = x / 25;
		int cz = z / 25;
		// The cell's old triangles are removed from every buffer of the cluster, whatever its
		// material, before new ones go in. A code of 0 or less therefore just empties the cell.
		foreach (KeyValuePair<(int, int, int), MaterialBuffery> pair in Buffers)
		{
			if (pair.Key.Item2 == cx && pair.Key.Item3 == cz)
				pair.Value.DeleteTrianglesInCell(x, z);
		}
		if (code <= 0)
			return;
		// For example, 1203 uses file 1203 whole, while 120305 uses file 12 and only its polys in
		// sub-cell x 5, z 3.
		int index = code < 10000 ? code : code / 10000;
		LoadCellSourceByIndex(index);
		CellSource source = CellSource[index];
		if (source == null)
			return;
		List<MaterialBuffery> changed = new List<MaterialBuffery>();
		foreach (PolySimple poly in source.Polys)
		{
			if (code >= 10000 && (poly.SubCellX != code % 100 || poly.SubCellZ != code / 100 % 100))
				continue;
			MaterialBuffery buffer;
			if (!Buffers.TryGetValue((poly.MaterialIndex, cx, cz), out buffer))
			{
				// Every poly's material index must have a material line in its file, or this
				// lookup throws.
				string[] m = source.Materials[poly.MaterialIndex];
				buffer = new MaterialBuffery(poly.MaterialIndex, int.Parse(m[3]), int.Parse(m[4]), m[2]);
				Buffers[(poly.MaterialIndex, cx, cz)] = buffer;
			}
			// Each of the four corners is turned and placed in cell (x, z); the rotation must be 0
			// to 3.
			Vector3[] p = { Corner(poly.p0, x, z, rotation), Corner(poly.p1, x, z, rotation), Corner(poly.p2, x, z, rotation), Corner(poly.p3, x, z, rotation) };
			Vector2[] uv = { poly.uv0, poly.uv1, poly.uv2, poly.uv3 };
			// The quad becomes triangles 0-1-2 and 0-2-3, as six separate vertices, each with its
			// uv.
			foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
			{
				buffer.meshverticeslist.Add(p[i]);
				buffer.meshuvlist.Add(uv[i]);
			}
			// One entry is added for each triangle, keyed by cell: cell (5, 5) gives 5125.
			buffer.wlist.Add(1024 * x + z);
			buffer.wlist.Add(1024 * x + z);
			if (!changed.Contains(buffer))
				changed.Add(buffer);
		}
		foreach (MaterialBuffery buffer in changed)
		{
			// Only buffers that received polys are rebuilt, each given its cluster's first cell,
			// cx * 25 and cz * 25.
			buffer.Finalize(gameObject, Vector3.zero, cx * 25, cz * 25, cx, cz);
		}
	}

	/// <summary>
	/// Places a corner in 0..1 of its cell in the world, turned within the cell the way
	/// EditorCamera.SetTemplate lays an object's parts out at each rotation.
	/// </summary>
	static Vector3 Corner(Vector3 c, int x, int z, int rotation)
	{
		// For rotation 0, the corner at x 1, z 0 maps to (0, 1), which puts it at (100, y, 120) in
		// cell (5, 5). Rotation 1 maps the same corner to (0, 0), which puts it at (100, y, 100).
		Vector2[] turned = { new Vector2(c.z, c.x), new Vector2(1f - c.x, c.z), new Vector2(1f - c.z, 1f - c.x), new Vector2(c.x, 1f - c.z) };
		Vector2 t = turned[rotation];
		return new Vector3(20f * x + 20f * t.x, c.y, 20f * z + 20f * t.y);
	}

	public void RotateCell(int x, int z, int step)
	{
		// The double modulo keeps the rotation in 0 to 3: rotation 0 with step -1 gives -1 % 4 =
		// -1, then 3.
		SetCell(x, z, GetCell(x, z), ((GetRotation(x, z) + step) % 4 + 4) % 4);
	}

	public void CreateNewMap()
	{
		// Old buffers and their objects are removed before the arrays are replaced with empty ones
		// of the current SizeX by SizeY.
		RefreshMap();
		Cells = new int[SizeX, SizeY];
		Rotations = new int[SizeX, SizeY];
	}

	public void RefreshMap()
	{
		foreach (MaterialBuffery buffer in Buffers.Values)
		{
			if (buffer.gameObject)
				Destroy(buffer.gameObject);
		}
		Buffers.Clear();
	}

	public void SaveWorld(string name)
	{
		// Only nonzero cells are written. The file goes under Assets/Resources/ relative to the
		// current folder, where LoadWorld looks it up by the same name.
		StringBuilder text = new StringBuilder("size;" + SizeX + ";" + SizeY + "\n");
		for (int x = 0; x < SizeX; x++)
			for (int z = 0; z < SizeY; z++)
				if (Cells[x, z] != 0)
					text.Append("cell;" + x + ";" + z + ";" + Cells[x, z] + ";" + Rotations[x, z] + "\n");
		File.WriteAllText("Assets/Resources/" + name + ".txt", text.ToString());
	}

	public void LoadWorld(string name)
	{
		TextAsset asset = (TextAsset)Resources.Load(name, typeof(TextAsset));
		if (asset == null)
		{
			Debug.Log("World " + name + " is missing");
			return;
		}
		LastLoadedWorld = asset;
		// The lines are kept because they are read twice: first for the size, to build arrays of
		// the right size, then for the cells.
		List<string[]> lines = new List<string[]>(Fields(asset.text));
		foreach (string[] f in lines)
		{
			if (f[0] == "size")
			{
				SizeX = int.Parse(f[1]);
				SizeY = int.Parse(f[2]);
			}
		}
		CreateNewMap();
		foreach (string[] f in lines)
		{
			if (f[0] == "cell")
				SetCell(int.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4]));
		}
	}

	public void SavePos(string name)
	{
		Transform cam = Camera.main.transform;
		Vector3 p = cam.position;
		Vector3 e = cam.rotation.eulerAngles;
		// Round-trip formatting with the invariant culture lets LoadPos read each value back
		// exactly as written.
		File.WriteAllText("Assets/Resources/" + name + "Pos.txt", string.Join(";", "pos", F(p.x), F(p.y), F(p.z), F(e.x), F(e.y), F(e.z)) + "\n");
	}

	static string F(float f)
	{
		return f.ToString("R", CultureInfo.InvariantCulture);
	}

	public void LoadPos(string name)
	{
		TextAsset asset = (TextAsset)Resources.Load(name + "Pos", typeof(TextAsset));
		if (asset == null)
			return;
		foreach (string[] f in Fields(asset.text))
		{
			if (f[0] != "pos")
				continue;
			// The fields hold the position, then Euler angles in degrees; if there are several pos
			// lines, the last one wins.
			float[] v = Floats(f, 1, 6);
			Camera.main.transform.position = new Vector3(v[0], v[1], v[2]);
			Camera.main.transform.rotation = Quaternion.Euler(v[3], v[4], v[5]);
		}
	}

	/// <summary>
	/// Gives the marker a mesh of the cell's polys: the object's corners (0, 0), (1, 0), (1, 1) and
	/// (0, 1) go to p1, p2, p3 and p4, the points between them in proportion.
	/// </summary>
	public void CreateTemplateMesh(int index, GameObject marker, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
	{
		LoadCellSourceByIndex(index);
		CellSource source = CellSource[index];
		// PolySimple maps into sub-cells only where neither side is 20 units.
		bool parts = source.ObjectSizeX != 20 && source.ObjectSizeZ != 20;
		// This is integer division: an object of 60 by 40 units has 3 by 2 sub-cells, while a side
		// of 50 would give 2.
		float countX = parts ? source.ObjectSizeX / 20 : 1;
		float countZ = parts ? source.ObjectSizeZ / 20 : 1;
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (PolySimple poly in source.Polys)
		{
			int first = vertices.Count;
			foreach (Vector3 c in new[] { poly.p0, poly.p1, poly.p2, poly.p3 })
			{
				// u and w run from 0 to 1 over the whole object, so sub-cell 1 of 3 with c.x 0.5
				// gives u = 0.5.
				float u = (poly.SubCellX + c.x) / countX;
				float w = (poly.SubCellZ + c.z) / countZ;
				Vector3 bottom = p1 + (p2 - p1) * u;
				Vector3 top = p4 + (p3 - p4) * u;
				// The point is blended between the bottom and top edges, and the corner's y is
				// then added straight up.
				vertices.Add(bottom + (top - bottom) * w + new Vector3(0, c.y, 0));
			}
			uvs.AddRange(new[] { poly.uv0, poly.uv1, poly.uv2, poly.uv3 });
			triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
		}
		Mesh mesh = new Mesh();
		mesh.SetVertices(vertices);
		mesh.SetTriangles(triangles, 0);
		mesh.SetUVs(0, uvs);
		// The marker needs a MeshFilter, whose mesh this one replaces.
		marker.GetComponent<MeshFilter>().mesh = mesh;
	}
}
