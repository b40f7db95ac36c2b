/*
 * Pressing W flips a flag and shows or hides every direct child of this camera object together.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]

public class WidgetsEnabler : MonoBehaviour {

    private bool isActive = true;

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            isActive = !isActive;

            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(isActive);
            }
        }
    }
}
