/*
 * Each frame this polls a Leap Motion controller and handles every circle gesture in the frame.
 * For each one it logs a message and spawns a copy of the particle prefab at the circle's centre,
 * converted to Unity space.
 */
using UnityEngine;
using Leap;


public class CircleGesture : MonoBehaviour {

	Controller controller;

	public GameObject particle;

	Leap.CircleGesture circle; 
	// Use this for initialization
	void Start () {
		// set up the controller instance
		 controller = new Controller();
		// Five gesture types are enabled, but Update only acts on circles.
		controller.EnableGesture(Gesture.GestureType.TYPE_CIRCLE);
		controller.EnableGesture(Gesture.GestureType.TYPE_INVALID);
		controller.EnableGesture(Gesture.GestureType.TYPE_KEY_TAP);
		controller.EnableGesture(Gesture.GestureType.TYPE_SCREEN_TAP);
		controller.EnableGesture(Gesture.GestureType.TYPE_SWIPE);
	}

	// Update is called once per frame
	void Update () {
		Frame frame = controller.Frame();
		foreach(Gesture gesture in frame.Gestures())
		{
			if(gesture.Type == Gesture.GestureType.TYPE_CIRCLE)
			{
				 circle = new Leap.CircleGesture(gesture);
				Debug.Log("Circle gesture recognized.");
				Vector3 CirclePostion =  circle.Center.ToUnityScaled(false);
				 Instantiate(particle, CirclePostion, Quaternion.identity);

			}

		}
	}
}
