/*
 * Mission trigger zone. When the player enters, it tells the MissionControl on the object named
 * _Main either that the finish is reached (Step 0) or that numbered checkpoint Step is reached. An
 * enemy collider entering fails the level unless free mode, read once from PlayerPrefs at Start,
 * is on.
 */
using UnityEngine;

public class AreaEnter : MonoBehaviour
{

    public int Step;
    public int Function;
    public bool RequiresStop = true;
    public string Text = "";
    private bool FreeMode;

    // Use this for initialization
    void Start()
    {
        FreeMode = GetBool("FreeMode", false);
    }



    /// <summary>
    /// PlayerPrefs has no bools, so flags are stored as ints and only 1 means true; a missing key
    /// reads as 0.
    /// </summary>
    static bool GetBool(string name)
    {
        int myValue = PlayerPrefs.GetInt(name);

        if (myValue == 1)
        {
            return true;
        };

        return false;
    }

    static bool GetBool(string name, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return GetBool(name);
        };

        return defaultValue;

    }

    // Update is called once per frame
    void Update()
    {



    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Hit at "+other.tag+" "+other.name);
        // The player is recognized either by the collider name Collider Base or by the Player tag.
        // The enemy check below is independent, so it runs even after a player match.
        if (other.name == "Collider Base"||other.tag=="Player")
        {
            if (Step == 0)
            {
                GameObject Control = GameObject.Find("_Main");
                MissionControl Mycontrol = Control.GetComponent<MissionControl>();
                Debug.Log(Mycontrol.name);

                Mycontrol.ArrivedAtFinishPoint();

            }
            else
            {
                GameObject Control = GameObject.Find("_Main");
                MissionControl Mycontrol = Control.GetComponent<MissionControl>();
                // Step, Text, Function and RequiresStop are passed through unchanged; this
                // component never reads Function or RequiresStop itself.
                Mycontrol.OnCheckpoint(Step,Text,Function,RequiresStop);
            }

        }
        if(other.tag=="EnemyCollider" && FreeMode==false){
            GameObject Control = GameObject.Find("_Main");
			MissionControl Mycontrol = Control.GetComponent<MissionControl>();
            Debug.Log("Enemy reached destination");

            Mycontrol.FailLevel("You didn't catch the criminals!");
        }
    }
}
