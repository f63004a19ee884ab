/*
 * Pickup that, on touching the player, raises a static count shared by all boxes, plays its clip
 * at the main camera, removes itself and adds 1 to the MissionControl value on _Main.
 */
using UnityEngine;

public class BeverageBox : MonoBehaviour
{

    public AudioClip Sound;

    static public int BoxesPickedUp = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.tag == "Player")
        {

            BeverageBox.BoxesPickedUp = BeverageBox.BoxesPickedUp + 1;
            Debug.Log("Total boxes: " + BeverageBox.BoxesPickedUp.ToString());
            AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
            // Destroy completes at the end of the frame, so the lines after it still run.
            Destroy(gameObject);



            GameObject Control = GameObject.Find("_Main");
            Debug.Log("Got:" + Control.name);
            MissionControl Mycontrol = Control.GetComponent<MissionControl>();

            Mycontrol.AddValue(1);
        }
    }
}
