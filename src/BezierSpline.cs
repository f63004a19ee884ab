using UnityEngine;

/// <summary>
/// A chain of cubic Bézier segments sharing their end points: 3n + 1 control points in the object's
/// own space. t runs from 0 to 1 over the whole chain.
/// </summary>
public class BezierSpline : MonoBehaviour {

	public Vector3[] points;

	public bool Loop;

	public Vector3 GetPoint (float t) {
		int i = Segment(ref t);
		float u = 1f - t;
		return transform.TransformPoint(
			u * u * u * points[i] + 3f * u * u * t * points[i + 1] + 3f * u * t * t * points[i + 2] + t * t * t * points[i + 3]);
	}

	public Vector3 GetDirection (float t) {
		int i = Segment(ref t);
		float u = 1f - t;
		Vector3 velocity = 3f * u * u * (points[i + 1] - points[i]) + 6f * u * t * (points[i + 2] - points[i + 1]) + 3f * t * t * (points[i + 3] - points[i + 2]);
		return (transform.TransformPoint(velocity) - transform.position).normalized;
	}

	// Turns t over the whole chain into the first point of its segment and t within that segment.
	private int Segment (ref float t) {
		int count = (points.Length - 1) / 3;
		t = Mathf.Clamp(t, 0f, 1f) * count;
		int i = (int)t;
		if (i >= count) {
			i = count - 1;
		}
		t -= i;
		return i * 3;
	}
}
