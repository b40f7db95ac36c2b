using UnityEngine;

public class GetTheIntersectionPosition : MonoBehaviour {

    private Collider coll;
	// Use this for initialization
	void Start () {
        coll = gameObject.GetComponent<Collider>();
        // This is for getting intersection between item and hand.
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Collider Enter");
        // This is the closest point on this collider's axis-aligned bounds to the other object's
        // pivot, not to its surface.
        Vector3 point = coll.ClosestPointOnBounds(other.transform.position);
        
    }
}
