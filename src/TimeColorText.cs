using UnityEngine;
using DynamicTextManager;

public class TimeColorText : MonoBehaviour {
	public DynamicText text;
	
	// Update is called once per frame
	void Update () {
		// Falls back to a DynamicText on the same object when none is assigned.
		if(!text)
			text = GetComponent<DynamicText>();
			
		if(TimeCalc.NightTime())
			text.color = Color.white;
		else
			text.color = Color.black;
	}
}
