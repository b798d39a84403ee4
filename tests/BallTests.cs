/*
 * Runs endless mode with the ball player and checks its lights, its squash and its shadow on a
 * kicker jump, then the crash popup.
 */
using UnityEngine;
using Xunit;

public class BallTests : GameTest
{
	[Fact]
	public void TheBallSquashesOnAJumpCastsItsShadowAwayAndLightsBySpeed()
	{
		Start("endless", "ball");
		Play("wait 1");
		ScrollerBall ball = Player<ScrollerBall>();
		Assert.Equal(0.4f + 2 * RollingBackground.Speed.y, ball.Bottom.color.a, 3);
		Assert.Equal(0.4f, ball.Top.color.a, 3);

		Add(LevelElement.ElementType.StaticKicker, 2);
		Play("swipe 10");
		Assert.Equal(0, ball.Top.color.a);
		Assert.Equal(0.4f + 2 * RollingBackground.Speed.y, ball.Bottom.color.a, 3);

		Play("wait 45");
		Assert.True(ball.Ball.transform.localScale.x > 1.5f);
		Assert.True(ball.Shadow.transform.position.x - ball.transform.position.x > 0.5f);
	}

	[Fact]
	public void ACrashAsksToContinueAtOnce()
	{
		Crash("endless", "ball");

		// No frames are waited after Crash, unlike the 80 that the default player needs before it
		// shows the same title.
		Assert.Equal("Game over", PopupManager.Title);
	}
}
