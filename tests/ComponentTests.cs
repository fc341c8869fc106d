/*
 * Each test builds one or two objects with Scene.Add, sets component fields, runs frames through
 * Host and checks colors, positions, activity or what a tap caused.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : EngineTest
{
	[Fact]
	public void FadeImageStepsAndOscillatesBetweenItsBounds()
	{
		Image image = Scene.Add<Image>("Glow");
		FadeImage fade = image.gameObject.AddComponent<FadeImage>();
		fade.timeStep = 0.5f;
		fade.alphaStep = 0.25f;
		fade.alphaLow = 0.3f;
		fade.alphaHigh = 0.9f;
		fade.oscillate = true;

		float[] alphas = new float[6];
		for (int i = 0; i < alphas.Length; i++)
		{
			Frames(1, 1);
			alphas[i] = image.color.a;
		}
		// The expected alphas fall by one alphaStep of 0.25 per one-second frame from 1 down to
		// 0.25, below alphaLow 0.3, and then rise again.
		Assert.Equal(new[] { 1f, 0.75f, 0.5f, 0.25f, 0.5f, 0.75f }, alphas);
	}

	[Fact]
	public void FadeSpriteDeactivatesWhenInvisible()
	{
		SpriteRenderer sprite = Scene.Add<SpriteRenderer>("Hint");
		FadeSprite fade = sprite.gameObject.AddComponent<FadeSprite>();
		fade.alphaStep = 0.5f;
		fade.deactivateOnInvisible = true;

		// With alphaStep 0.5, two frames leave the sprite active and the third brings its alpha to
		// 0 and deactivates it.
		Frames(2, 1);
		Assert.True(sprite.gameObject.activeSelf);
		Frames(1, 1);
		Assert.Equal(0f, sprite.color.a);
		Assert.False(sprite.gameObject.activeSelf);
	}

	[Fact]
	public void ScrollMovesWithTouchAndEasesBackPastItsStart()
	{
		Scroll scroll = Scene.Add<Scroll>("Content");
		scroll.y = true;
		scroll.speed = Screen.dpi;
		Frames(1);

		Host.Touch(new Vector2(0, 100));
		// With speed set to Screen.dpi, the 100-unit touch over a 0.5 s frame moves the content to
		// 50, half the touch.
		Frames(1, 0.5f);
		Assert.Equal(50f, scroll.transform.position.y);

		Host.Touch(new Vector2(0, -300));
		Frames(1, 0.5f);
		Assert.Equal(-50f, scroll.transform.position.y);
	}

	[Fact]
	public void TapOpensLinkOrSendsMessageOnlyWithACollider()
	{
		Link link = Scene.Add<Link>("Facebook");
		link.link = "https://facebook.example/tunnels";
		ButtonSprite button = Scene.Add<ButtonSprite>("Reset");
		button.messageObject = Scene.Add<GPS>("GPS").gameObject;
		button.message = "ClearLists";
		// GPS.speeds is static, so this entry survives until ClearLists, sent through the button,
		// empties it.
		GPS.speeds.Add(30);

		Host.Tap(link.gameObject);
		Host.Tap(button.gameObject);
		Assert.DoesNotContain("Opened:", Host.Screen());
		Assert.NotEmpty(GPS.speeds);

		// Adding the colliders is the only change before the same two taps are repeated.
		link.gameObject.AddComponent<BoxCollider2D>();
		button.gameObject.AddComponent<BoxCollider2D>();
		Host.Tap(link.gameObject);
		Host.Tap(button.gameObject);
		Assert.Contains("Opened: https://facebook.example/tunnels", Host.Screen());
		Assert.Empty(GPS.speeds);
	}
}
