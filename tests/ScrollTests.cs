/*
 * A swipe of 10 sets the speed to 0.3, which drops by DECCELERATION each step: one step right
 * after the swipe, eleven after ten waits. Holding brings the speed to zero.
 */
using UnityEngine;
using Xunit;

public class ScrollTests : GameTest
{
	[Fact]
	public void ASwipeSetsTheSpeedWhichDecaysAndAHoldStopsIt()
	{
		Start("endless");
		Play("wait 1", "swipe 10");
		Assert.Equal(0.3f - ConstantManager.DECCELERATION, RollingBackground.Speed.y, 4);
		float height = MainLogic.CurrentHeight, score = MainLogic.Score;

		Play("wait 10");
		Assert.Equal(0.3f - 11 * ConstantManager.DECCELERATION, RollingBackground.Speed.y, 4);
		Assert.True(MainLogic.CurrentHeight > height + 2.5f && MainLogic.Score > score);

		Play("hold 5");
		Assert.True(RollingBackground.Speed.y > 0);
		Play("hold 1");
		Assert.Equal(0, RollingBackground.Speed.y);
	}
}
