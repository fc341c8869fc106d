/*
 * Moves this object along the enabled axes from the first touch's drag, or from the mouse scroll
 * wheel when nothing touches the screen. Movement is scaled by speed over Screen.dpi and frame
 * time. LateUpdate then eases the object back whenever it sits below or left of its starting
 * position, so the start acts as a soft edge. z is always forced to 0.
 */
using UnityEngine;

public class Scroll : MonoBehaviour
{
	public bool x = false;
	public bool y = false;
	public float speed;
	
	private Vector3 initialPosition;
	
	void Start ()
	{
		initialPosition = transform.position;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			speed *= 0.5f;
		}
	}
	
	void Update ()
	{
		// Touch takes priority and only the first touch counts.
		if (Input.touches.Length > 0) {
			transform.position = new Vector3( 
				x ? transform.position.x + Input.GetTouch(0).deltaPosition.x * Time.deltaTime * (speed / Screen.dpi) : transform.position.x, 
				y ? transform.position.y + Input.GetTouch(0).deltaPosition.y * Time.deltaTime * (speed / Screen.dpi) : transform.position.y, 
				0
			);	
		}
		else {
			transform.position = new Vector3( 
				x ? transform.position.x + Input.mouseScrollDelta.x * Time.deltaTime * (speed / Screen.dpi) : transform.position.x, 
				y ? transform.position.y + Input.mouseScrollDelta.y * Time.deltaTime * (speed / Screen.dpi) : transform.position.y, 
				0
			);
		}
	}
	
	void LateUpdate()
	{
		// Lerp factor is (speed / dpi) * deltaTime; for example speed 160, dpi 320 at 60 fps gives
		// about 0.0083, closing under 1% of the gap per frame.
		if (transform.position.x < initialPosition.x) 
		{
			transform.position = new Vector3(
				Mathf.Lerp(transform.position.x, initialPosition.x, (speed / Screen.dpi) * Time.deltaTime), 
				transform.position.y, 
				0
			);
		}
		
		if (transform.position.y < initialPosition.y) 
		{
			transform.position = new Vector3(
				transform.position.x,
				Mathf.Lerp(transform.position.y, initialPosition.y, (speed / Screen.dpi) * Time.deltaTime),  
				0
			);
		}
	}
}
