/*
 * Recolors this object's Image whenever TimeCalc.NightTime flips, using nightMode to remember the
 * last state so each color is written once per transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightImage : MonoBehaviour
{
	public Color dayColor = Color.white;
	public Color nightColor = Color.black;
	
	public bool nightMode = false;
	
	private Image thisImage;
	
	void Start ()
	{
		thisImage = GetComponent<Image>();
	}
	
	
	void Update ()
	{
    // Retries the lookup so an Image added after Start is still found.
    if (thisImage == null) {
      thisImage = GetComponent<Image>();
    }

		if (TimeCalc.NightTime() && !nightMode)
		{
			thisImage.color = nightColor;
			nightMode = true;
		}
		else if (!TimeCalc.NightTime() && nightMode)
		{
			thisImage.color = dayColor;
			nightMode = false;
		}
	}
}
