/*
 * Plain data holder for a road block's position and rotation, with Used, Mode and Distance values.
 */
using UnityEngine;

public class RoadBlockLocation
{
    public Vector3 Position;
    public Quaternion Rotation;
    public int Used;
    public int Mode;
    public float Distance;

    public RoadBlockLocation()
    {





    }
}
