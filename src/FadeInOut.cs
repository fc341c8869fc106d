/*
 * Pulses a SpriteRenderer's alpha between alphaLow and alphaHigh, changing it once every timeStep
 * seconds. Bouncing is always on here.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {

	public float timeStep;
	public float alphaStep;
	public float alphaLow;
	public float alphaHigh;
	
	public SpriteRenderer spriteRenderer;

	private float timer;
	/// <summary>
	/// Start leaves this alone, so the first step subtracts a full 1; the bound checks then switch
	/// it to plus or minus alphaStep.
	/// </summary>
	private float direction = -1f;

	void Start()
	{
	}

	void Update()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		}
		else
		{
			// timer starts at 0, so stepping begins once Time.time exceeds timeStep.
			if (timer +  timeStep < Time.time)
			{
				timer = Time.time;

				spriteRenderer.color = new Color(
					spriteRenderer.color.r, 
					spriteRenderer.color.g, 
					spriteRenderer.color.b, 
					spriteRenderer.color.a + direction
				);

				if (spriteRenderer.color.a < alphaLow) { direction = alphaStep; }
				if (spriteRenderer.color.a > alphaHigh) { direction = - alphaStep; }
			}
		}
	}
}
