/*
 * Changes an Image's alpha by direction once every timeStep seconds, starting delay seconds after
 * Start. With oscillate it bounces between alphaLow and alphaHigh; without it the alpha only
 * falls, and deactivateOnInvisible switches the object off at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : MonoBehaviour
{
	public float timeStep;
  public float alphaStep;
  public float alphaLow; 
  public float alphaHigh;
	public float delay;
	public bool oscillate;
  public bool deactivateOnInvisible;
	
  public Image image;

  private float timer;
	private float direction = -1;

	void Start()
	{
		timer = Time.time + delay;
		// Fades down first; for example alphaStep 0.1 takes alpha from 1 to 0.9 on the first step.
		direction = - alphaStep;
	}

	void Update()
	{		
    if (image == null) {
      image = gameObject.GetComponent<Image>();
    }
    else {
      if (timer +  timeStep < Time.time)
      {
        timer = Time.time;
        
        image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + direction);
        
        if (oscillate)
        {
          // A bound is crossed before the turn, so alpha briefly goes past alphaLow or alphaHigh
          // by up to one step.
          if (image.color.a < alphaLow) { direction = alphaStep; }
          if (image.color.a > alphaHigh) { direction = - alphaStep; }
        }
      }      
    }
	if (deactivateOnInvisible)
	{
		if (image.color.a <= 0)
		{
			gameObject.SetActive(false);
		}
	}
  }

}
