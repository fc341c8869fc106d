/*
 * Steps a SpriteRenderer's alpha once every timeStep seconds after an initial delay, fading down
 * first. With oscillate it bounces between alphaLow and alphaHigh; deactivateOnInvisible turns the
 * object off once alpha reaches 0 or below.
 */
using UnityEngine;

public class FadeSprite : MonoBehaviour
{
	public float timeStep;
	public float alphaStep;
	public float alphaLow; 
	public float alphaHigh;
	public float delay;
	public bool oscillate;
	public bool deactivateOnInvisible;
	
	public SpriteRenderer spriteRenderer;

	private float timer;
	private float direction = -1f;

	void Start()
	{
		timer = Time.time + delay;
		direction = - alphaStep;
	}

	void Update()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		}
		else
		{
			if (timer +  timeStep < Time.time)
			{
				timer = Time.time;
 
				spriteRenderer.color = new Color(
					spriteRenderer.color.r, 
					spriteRenderer.color.g, 
					spriteRenderer.color.b, 
					spriteRenderer.color.a + direction
				);
				
				if (oscillate)
				{
					// For example, with alphaStep 0.05 and alphaLow 0.2, alpha 0.22 steps to 0.17,
					// falls below the bound, and direction becomes +0.05, so the next step gives
					// 0.22.
					if (spriteRenderer.color.a < alphaLow) { direction = alphaStep; }
					if (spriteRenderer.color.a > alphaHigh) { direction = - alphaStep; }
				}
			}
			
			// Checked only after a renderer is found, so nothing is deactivated on a frame spent
			// fetching it.
			if (deactivateOnInvisible)
			{
				if (spriteRenderer.color.a <= 0)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
