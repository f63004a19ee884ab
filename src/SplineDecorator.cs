/*
 * In Awake, places frequency×items.Length copies along the spline at equal parameter steps,
 * optionally facing along it, and parents each copy to this object.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour {

	public BezierSpline spline;
	
	public int frequency;

	public bool lookForward;

	public Transform[] items;


	private void Awake () {
		if (frequency <= 0 || items == null || items.Length == 0) {
			return;
		}
		// An open spline divides by count-1 so the copies reach both t=0 and t=1; 4 copies give 0,
		// 1/3, 2/3 and 1. A loop divides by count, so no copy lands on the start a second time.
		float stepSize = frequency * items.Length;
		if (spline.Loop || stepSize == 1) {
			stepSize = 1f / stepSize;
		}
		else {
			stepSize = 1f / (stepSize - 1);
		}
		int p = 0;
		for (int f = 0; f < frequency; f++) {
			for (int i = 0; i < items.Length; i++) {
				Transform item = Instantiate(items[i]);
				Vector3 position = spline.GetPoint(p * stepSize);
				item.transform.localPosition = position;
				if (lookForward) {
					item.transform.LookAt(position + spline.GetDirection(p * stepSize));
				}
				item.transform.parent = transform;
				
				p++;
			}
		}
	}
}
