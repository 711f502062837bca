/*
 * Ends the application when its public Exit method is called.
 */
using UnityEngine;

public class exit : MonoBehaviour {

    public void Exit()
    {
        Application.Quit();
    }
}
