using System.Collections.Generic;

/// <summary>
/// One cell file as WorldGenerator loads it: the object's size in units, its material lines by
/// index, and its polys mapped into their sub-cells.
/// </summary>
public class CellSource
{
	public int ObjectSizeX = 20;
	public int ObjectSizeZ = 20;
	public Dictionary<int, string[]> Materials = new Dictionary<int, string[]>();
	public List<PolySimple> Polys = new List<PolySimple>();
}
