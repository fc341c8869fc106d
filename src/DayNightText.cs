/*
 * Sets a UI Text's color to the day or night color, checking TimeCalc.NightTime() each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightText : MonoBehaviour {

	public bool nightMode;
	
	public Color dayColor = Color.black;
	public Color nightColor = Color.white;
	private Text thisText;

	void Start () {
		thisText = GetComponent<Text>();
	}
	
	
	void Update () {

		if(thisText == null){
			thisText = GetComponent<Text>();
		}

		// nightMode records the last applied state, so the color is written only when it differs
		// from NightTime().
		if(TimeCalc.NightTime() && nightMode == false){
			thisText.color = nightColor;
			nightMode = true;
		} else if(TimeCalc.NightTime() == false && nightMode == true){
			thisText.color = dayColor;
			nightMode = false;
		}
	}
}
