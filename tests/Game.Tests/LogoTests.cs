/*
 * Runs the Logo scene for 270 frames: the camera background tints and then turns white, the logo
 * shows fully and fades, and Main opens between frames 240 and 270.
 */
using UnityEngine;
using Xunit;

public class LogoTests : Play
{
	[Fact]
	public void SplashTintsFadesAndOpensMain()
	{
		Start();
		Run("frames 20");
		Color tint = Camera.main.backgroundColor;
		Assert.True(tint.r > 0f && tint.r < 1f);

		Run("frames 100");
		Assert.Equal(Color.white, Camera.main.backgroundColor);
		Assert.Equal(1f, Get<SpriteRenderer>("LogoScript").color.a, 3);

		Run("frames 120");
		Assert.Equal("Logo", Engine.sceneName);
		Assert.InRange(Get<SpriteRenderer>("LogoScript").color.a, 0.05f, 0.95f);

		Run("frames 30");
		Assert.Equal("Main", Engine.sceneName);
	}
}
