/*
 * Crashes in challenge 0 and checks the recovery: "Ouch!" shows with the sprite tinted. After 70
 * waits, the height, the lowest static block and the background each step back 1, and collisions
 * stay off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	[Fact]
	public void ACrashFlashesRedThenStepsBackAndTriesAgain()
	{
		Crash("challenge", "0");
		Poopy poopy = Player<Poopy>();
		Assert.Equal("Ouch!", Message());
		Assert.True(poopy.PoopySprite.color.g < 1);
		float height = MainLogic.CurrentHeight;
		Transform block = Elements(LevelElement.ElementType.StaticBlock).OrderBy(e => e.Height).First().transform, tile = GameObject.Find("Background").transform;
		float blockY = block.position.y, tileY = tile.position.y;

		Play("wait 70");
		Assert.Equal("Try again!", Message());
		Assert.False(PopupManager.IsShowing() || poopy.IsDying());
		Assert.Equal(height - 1, MainLogic.CurrentHeight);
		Assert.Equal(blockY - 1, block.position.y, 3);
		Assert.Equal(tileY - 1, tile.position.y, 3);
		Assert.False(poopy.GetComponent<BoxCollider2D>().enabled);
	}
}
