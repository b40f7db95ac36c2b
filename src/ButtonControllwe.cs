using UnityEngine;

/// <summary>
/// Adds no behaviour; Start and Update have empty bodies.
/// </summary>
public class ButtonControllwe : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
