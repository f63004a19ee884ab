/*
 * When this Enemy-tagged object collides and any contact has either collider tagged Enemy, it
 * reports damage to MissionControl on "_Main" as minus twice the relative speed, e.g. 3 units per
 * second gives -6.
 */
using UnityEngine;

public class EnemyDamage : MonoBehaviour 
{
		public AudioClip Sound;
	
	void OnCollisionEnter(Collision collision) 
	{
			if (gameObject.tag == "Enemy") {
					GameObject mainMissionHandle = GameObject.Find ("_Main");
					MissionControl control = mainMissionHandle.GetComponent<MissionControl> ();
			
					int deadly = 0;
					for(int i = 0; i < collision.contacts.Length; i++)
					{
							if(collision.contacts [i].thisCollider.tag == "Enemy" || collision.contacts[i].otherCollider.tag == "Enemy")
							{
									deadly = 2;
							}
					}
					if (deadly == 2) {
							control.HitEnemy (-collision.relativeVelocity.magnitude * 2);	
							Debug.Log ("!!--Hit " + collision.impactForceSum + " :::: " + gameObject.name + "(" + gameObject.tag + ") to " + collision.gameObject.name + " (" + collision.gameObject.tag + ") " + collision.relativeVelocity.magnitude.ToString ());
					}
			}
	}
}
