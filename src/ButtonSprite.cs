/*
 * When clicked, sends the message string to messageObject by name.
 */
using UnityEngine;

public class ButtonSprite : MonoBehaviour 
{
	public GameObject messageObject = null;
	public string message = null;
	
	private void OnMouseDown()
	{
		messageObject.SendMessage( message );
	}
}
