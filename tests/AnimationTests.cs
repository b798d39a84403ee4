/*
 * Checks that each listed easing type of Tween runs from its start value to start plus change, and
 * leaves the start halfway.
 */
using Xunit;

public class AnimationTests
{
	[Theory]
	[InlineData(AnimationManager.AnimationType.LinearIO)]
	[InlineData(AnimationManager.AnimationType.EaseIO)]
	[InlineData(AnimationManager.AnimationType.ElasticEaseIO)]
	[InlineData(AnimationManager.AnimationType.BounceEaseO)]
	[InlineData(AnimationManager.AnimationType.BackEaseIO)]
	[InlineData(AnimationManager.AnimationType.ElasticEaseO)]
	[InlineData(AnimationManager.AnimationType.BackEaseI)]
	public void TweensRunFromStartToStartPlusChange(AnimationManager.AnimationType type)
	{
		// Start 2, change 3, duration 10: time 0 gives 2 and time 10 gives 2 + 3 = 5.
		Assert.Equal(2, AnimationManager.Tween(0, 2, 3, 10, type), 4);
		Assert.Equal(5, AnimationManager.Tween(10, 2, 3, 10, type), 4);
		Assert.NotEqual(2, AnimationManager.Tween(5, 2, 3, 10, type), 4);
	}
}
