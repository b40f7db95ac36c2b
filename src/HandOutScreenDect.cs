/*
 * Polls a Leap Motion controller each frame and sorts the tracked hands into left and right.
 */
using UnityEngine;
using Leap;

public class HandOutScreenDect : MonoBehaviour {

	Controller _controller;
	// Use this for initialization
	void Start () {
		_controller = new Controller();
	}
	
	// Update is called once per frame
	void Update () {
		Frame frame = _controller.Frame();

		HandList hands = frame.Hands;
		if(hands.Count == 0){
			return;
		}
		Hand leftHand = null;
		Hand rightHand = null;

		// If two hands report the same side, the later one in the list wins.
		for(int i=0;i<hands.Count;i++)
		{
			if(hands[i].IsLeft)
			{
				leftHand = hands[i];
			}
			else if(hands[i].IsRight)
			{
				rightHand = hands[i];
			}
		}
		if(rightHand != null)
		{
		}
		if(leftHand != null)
		{
		}
	}
}
