/*
 * Recolors an Image for day or night like the other image component, but Start first overwrites
 * both colors' alpha before Update applies either.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightImageSimple : MonoBehaviour
{
	public Color dayColor = Color.white;
	public Color nightColor = Color.black;
	
	public bool nightMode = false;
	
	private Image thisImage;
	
	void Start ()
	{
		thisImage = GetComponent<Image>();
    // Alpha is set here, so whatever alpha the Inspector gave these colors is not used.
    dayColor.a = 255;
    nightColor.a = 255;
	}
	
	void Update ()
	{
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
