/*
 * Holds a typed segment between two points with start and end values; Index stays 0.
 */
using UnityEngine;

public class RoadCenterPoint  {
	
	public int Type;
	public int Index;
	public Vector3 p0;
	public Vector3 p1;
	public float Start;
	public float End;


	public RoadCenterPoint(int aType,Vector3 ap0,Vector3 ap1,float aStart,float aEnd)
	{
		Type=aType;
		p0=ap0;
		p1=ap1;
		Start=aStart;
		End=aEnd;
	 

	}




}
