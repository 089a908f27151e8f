/*
 * Entering a trigger tagged "Exit" marks the level complete; from then on every GUI pass freezes
 * time, disables MouseLook control and shows a win message with Exit and Restart buttons.
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
    private bool complete = false;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.CompareTag("Exit"))
        {
            complete = true;
        }
    }

    void OnGUI()
    {
        if (complete)
        {
            Time.timeScale = 0;
            MouseLook.canControl = false;
            GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2, 200, 200), "Congratulations, you escaped!");
            if (GUI.Button(new Rect(Screen.width / 2 - 25, Screen.height / 2 + 80, 50, 40), "Exit"))
            {
                Application.Quit();
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 30, Screen.height / 2 + 120, 60, 40), "Restart"))
            {
                // Time scale and the static control flag outlast a level load, so they are
                // restored before reloading.
                Time.timeScale = 1;
                MouseLook.canControl = true;
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }
}
