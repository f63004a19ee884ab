/*
 * Each physics step sets the global gravity from the device accelerometer, mapping its x and y
 * onto world x and z, times force.
 */
using UnityEngine;

public class Gravity : MonoBehaviour 
{
		private float angle;
		private float speed = 10;
		
		public float force = 9.8f;

		void Start () {
				
		}
		
	void FixedUpdate()
	{
			Vector3 dir = new Vector3 (Input.acceleration.x, 0.0f, Input.acceleration.y);	
			Physics.gravity = dir * force;	
	}	
		
	void Update1()
	{
		Physics.gravity = 9.8f * Input.acceleration.normalized;
	}
}
