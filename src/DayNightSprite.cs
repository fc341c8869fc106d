/*
 * Builds a sprite from dayImage or nightImage whenever TimeCalc.NightTime flips and hands it to
 * this object's SpriteRenderer. nightMode gates the switch, so a sprite is created only on a
 * transition and not every frame.
 */
using UnityEngine;

public class DayNightSprite : MonoBehaviour
{
	public Texture2D dayImage;
	public Texture2D nightImage;
	
	public bool nightMode = false;
	
	private Sprite thisSprite;
	private SpriteRenderer spriteRenderer;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		
		if (TimeCalc.NightTime() && !nightMode)
		{
			// Covers the whole texture with the pivot at its center.
			thisSprite = Sprite.Create( 
				nightImage, 
				new Rect(0,0,nightImage.width,nightImage.height), 
				new Vector2(0.5f,0.5f) 
			);
			
			spriteRenderer.sprite = thisSprite;
			nightMode = true;
		}
		else if (!TimeCalc.NightTime() && nightMode)
		{
			thisSprite = Sprite.Create( 
				dayImage, 
				new Rect(0,0,dayImage.width,dayImage.height), 
				new Vector2(0.5f,0.5f) 
			);
			
			spriteRenderer.sprite = thisSprite;
			nightMode = false;
		}
	}
}
