/*
 * On first contact with an untagged object, a Load-tagged object detaches from its parent and
 * disables this script.
 */
using UnityEngine;

public class LoadTrigger : MonoBehaviour
{
		void Start ()
		{
				Debug.Log ("Load is secured by Fensania Security Script");
		}

		void OnCollisionEnter (Collision collision)
		{
				if (gameObject.tag == "Load" && collision.gameObject.tag == "Untagged") {
						//Unparent load
						gameObject.transform.parent = null;
						gameObject.GetComponent<LoadTrigger> ().enabled = false;
						Debug.Log ("Set parent to world!!!!!!!!!!!!!!");
				}
		}
}
