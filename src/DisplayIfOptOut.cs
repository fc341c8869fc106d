/*
 * Each frame, shows or hides this object's Image and direct children from the stored "opt-out"
 * preference. With Display.Hide the element hides when opt-out is 1 and shows otherwise; any other
 * display value inverts that.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayIfOptOut : MonoBehaviour
{
	public Display display;
	
	private Image image;
	
	void Start ()
	{
		image = gameObject.GetComponent<Image>();
	}
	
	void Update ()
	{
		// A missing key reads as 0, taking the not-opted-out branch.
		if (PlayerPrefs.GetInt("opt-out") == 1)
		{
			if (display == Display.Hide)
			{
				Hide();
			}
			else
			{
				Show();
			}
		}
		else
		{
			if (display == Display.Hide)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}
	}
	
	/// <summary>
	/// Only direct children are deactivated, so this object stays active and Update keeps checking.
	/// </summary>
	void Hide()
	{
		image. enabled = false;
		
		for (int n = 0; n < transform.childCount; n ++)
		{
			transform.GetChild(n).gameObject.SetActive(false);
		}
	}
	
	void Show()
	{
		image. enabled = true;
		
		for (int n = 0; n < transform.childCount; n ++)
		{
			transform.GetChild(n).gameObject.SetActive(true);
		}
	}
}
