/*
 * Recolors an InputField's placeholder as TimeCalc.NightTime flips, writing a color only when the
 * result differs from nightMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightInputFieldPlaceholder : MonoBehaviour
{
	/// <summary>
	/// Both colors default to gray, so the placeholder looks the same day and night unless the
	/// Inspector sets them.
	/// </summary>
	public Color dayColor = Color.gray;
	public Color nightColor = Color.gray;
	
	public bool nightMode = false;
	
	private InputField inputField;
	
	void Start ()
	{
		inputField = GetComponent<InputField>();
	}
	
	void Update ()
	{
    if (inputField == null) {
      inputField = GetComponent<InputField>();
    }

		if (TimeCalc.NightTime() && !nightMode)
		{
			inputField.placeholder.color = nightColor;
			nightMode = true;
		}
		else if (!TimeCalc.NightTime() && nightMode)
		{
			inputField.placeholder.color = dayColor;
			nightMode = false;
		}
	}
}
