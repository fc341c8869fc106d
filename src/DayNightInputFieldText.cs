/*
 * Recolors an InputField's typed-text component for day or night as TimeCalc.NightTime flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightInputFieldText : MonoBehaviour
{
	public Color dayColor = Color.black;
	public Color nightColor = Color.white;
	
	/// <summary>
	/// Starts false, so at night the night color is applied on the first frame, while by day the
	/// existing text color stays until the next change.
	/// </summary>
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
			inputField.textComponent.color = nightColor;
			nightMode = true;
		}
		else if (!TimeCalc.NightTime() && nightMode)
		{
			inputField.textComponent.color = dayColor;
			nightMode = false;
		}
	}
}
