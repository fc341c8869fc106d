/*
 * Each frame, shows or hides this object's Image and direct children depending on whether the
 * stored "email" preference passes ValidEmail. Display.Hide hides on a valid email; any other
 * display value inverts that.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayIfRegistered : MonoBehaviour
{
	public Display display;
	
	private Image image;
	
	void Start ()
	{
		image = gameObject.GetComponent<Image>();
	}
	
	void Update ()
	{
		if (ValidEmail( PlayerPrefs.GetString("email") ))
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
	
	bool ValidEmail(string email)
	{
		return (email != string.Empty && email.Contains("@") && email.Contains("."));
	}
	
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
