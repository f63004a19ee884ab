/*
 * Holds a typed pair of points. Like PolySimple, the sized constructor assigns the pair to a
 * 20-unit sub-cell by the midpoint of p0 and p1, then rescales x and z into that sub-cell.
 */
using UnityEngine;

public class RoadPoint  {

	public int Type;
	public Vector3 p0;
	public Vector3 p1;

	public short SubCellX;
	public short SubCellZ;

	public RoadPoint(int aType,Vector3 ap0,Vector3 ap1,int ObjectSizeX,int ObjectSizeZ)
	{
		Type=aType;
		p0=ap0;
		p1=ap1;
		SubCellX=0;
		SubCellZ=0;

		// This runs only when neither size is 20. Example: with size 40 and midpoint x 0.8, xo is
		// 32 and the sub-cell is 1, so each x becomes ap.x*2-1.
		if(ObjectSizeX!=20 && ObjectSizeZ!=20)
		{
		float xo=(ap0.x+ap1.x)*0.5f*ObjectSizeX;
		float zo=(ap0.z+ap1.z)*0.5f*ObjectSizeZ;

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
		p0.z=ap0.z*CellCountZ-SubCellZ;
		p1.z=ap1.z*CellCountZ-SubCellZ;
		}
	}
	public RoadPoint(int aType,Vector3 ap0,Vector3 ap1)
	{		
		Type=aType;
		p0=ap0;
		p1=ap1;
		SubCellX=0;
		SubCellZ=0;


	}

	



}
