using UnityEngine;

public class FollowRotation : MonoBehaviour {

    GameObject mainCamera;

    // Use this for initialization
    void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.rotation = mainCamera.transform.rotation;
        // Moves the camera's parent, not the camera, so the view stays 0.519 units above this
        // object.
        mainCamera.transform.parent.gameObject.transform.position = gameObject.transform.position + Vector3.up * 0.519f;
    }

}
