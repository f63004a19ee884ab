/*
 * Treats the player dropping below height 1.17 as death. It plays a sound, then loads MainMenu
 * after five seconds while OnGUI shows a game-over screen with replay, menu and quit buttons. The
 * static PlayerIsAlive is 1 when alive and 0 after death, and each button that loads a scene sets
 * it to 2, then to 1 within the same call.
 */
using UnityEngine;
using System.Collections;

public class CarDiving : MonoBehaviour
{

    public AudioClip Sound;
    public static int PlayerIsAlive = 1;

    // Use this for initialization
    void Start()
    {
        Debug.Log("Start level Again-------------------------");
        // Reset on each scene start because the static value outlives scene loads.
        PlayerIsAlive = 1;
    }

    IEnumerator MyLoadLevel(float delay, string level)
    {

        Debug.Log("Wait");
        yield return new WaitForSeconds(delay);

        Debug.Log("Loadlevel");
        // Setting it back to 1 keeps the game-over screen from showing in the loaded scene.
        PlayerIsAlive = 1;
        Application.LoadLevel(level);
     


    }

    // Update is called once per frame
    void Update()
    {
        // The alive check limits death to once, so the sound and delayed load do not restart every
        // frame the object stays low.
        if (transform.position.y < 1.17 && PlayerIsAlive==1)
        {
            PlayerIsAlive = 0;
            Debug.Log("You sleep with fishes");
            AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
            StartCoroutine(MyLoadLevel(5f,"MainMenu"));
        }
    }

    void OnGUI()
    {
        if(PlayerIsAlive==0){

            // Make a background box
            if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height * 0.33f),
                 Application.loadedLevelName + " (" + Application.loadedLevel + "):" + "  Game over"))
            {
                Debug.Log("Clicked the button with an image");

            }

            // The three buttons split the middle third of the screen into thirds of the width,
            // under a title button spanning the top third.
            if (GUI.Button(new Rect(Screen.width * 0.000f, Screen.height * 0.33f, Screen.width * 0.33f, Screen.height * 0.33f),
                        "Replay"))
            {
                PlayerIsAlive = 2;
                Application.LoadLevel(Application.loadedLevel);
                PlayerIsAlive = 1;
            }
            if (GUI.Button(new Rect(Screen.width * 0.335f, Screen.height * 0.33f, Screen.width * 0.33f, Screen.height * 0.33f),
                        "Main Menu"))
            {
                PlayerIsAlive = 2;
                Application.LoadLevel("MainMenu");
                PlayerIsAlive = 1;
            }
            if (GUI.Button(new Rect(Screen.width * 0.67f, Screen.height * 0.33f, Screen.width * 0.33f, Screen.height * 0.33f),
                        "Quit"))
            {
                Application.Quit();

            }


        }

    }
}
