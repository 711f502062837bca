/*
 * Moves the object forward at Speed units per second, every frame after StartWalk is called.
 */
using UnityEngine;

public class ArmyPlayer : MonoBehaviour {

    public float Speed = 2;
    bool walking = false;

    public void StartWalk()
    {
        walking = true;
    }

    void Update()
    {
        if (walking)
        {
            transform.Translate(Vector3.forward * Speed * Time.deltaTime);
        }
    }
}
