/*
 * Swaps this object's Image sprite between dayImage and nightImage as TimeCalc.NightTime flips,
 * with nightMode making each swap happen only on a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightImageSwitch : MonoBehaviour
{
	public Sprite dayImage;
	public Sprite nightImage;
	
	public bool nightMode = false;
	
	private Image thisImage;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		thisImage = GetComponent<Image>();
		
		if (TimeCalc.NightTime() && !nightMode)
		{
			thisImage.sprite = nightImage;
			nightMode = true;
		}
		else if (!TimeCalc.NightTime() && nightMode)
		{
			thisImage.sprite = dayImage;
			nightMode = false;
		}
	}
}
