/*
 * An empty component whose attributes make Unity add a collider, renderer and filter.
 */
using UnityEngine;

[RequireComponent(typeof (MeshCollider))]
[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]


public class RoadElement2 : MonoBehaviour {
	
}
