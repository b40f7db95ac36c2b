using UnityEngine;
using UnityEngine.UI;
using System;

public class ClockTime : MonoBehaviour {

	Text CTime;

	// Use this for initialization
	void Start () {

		CTime = gameObject.GetComponent<Text>();                         

	}

	// Update is called once per frame
	void Update () {
		// "hh" is the 12-hour clock with no AM/PM marker, so 14:05 shows as 02:05.
		CTime.text =DateTime.Now.ToString("hh:mm");
	}
}
