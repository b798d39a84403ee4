/*
 * Tests the continue offered after an endless-run crash, where pressing button 1 on the popup asks
 * to continue. The coins in PlayerPrefs decide between paying for it and being sent to buy coins.
 * The tests check the detour back to a game-over popup, the coin cost, the temporary loss of
 * collisions, and the distance recorded after a second crash.
 */
using UnityEngine;
using Xunit;

public class SaveMeTests : GameTest
{
	[Fact]
	public void TooFewCoinsAsksToBuyThenTheGameAsksAgain()
	{
		Crash("endless");
		Play("wait 80", "press 1");
		Assert.Equal("Not enough coins", PopupManager.Title);

		Play("press 1");
		Assert.Equal("CoinCarousel", ScreenManager.GetInstance().GetScreenName());
		float height = MainLogic.CurrentHeight;

		// Coming back from the coin screen reopens the game-over popup and leaves the height
		// unchanged.
		Play("screen " + GameScene.GAME_SCREEN, "wait 1");
		Assert.Equal("Game over", PopupManager.Title);
		Assert.Equal(height, MainLogic.CurrentHeight);

		Play("press 0");
		Assert.Equal("EndGameScreen", ScreenManager.GetInstance().GetScreenName());
	}

	[Fact]
	public void EnoughCoinsPayForAnInvincibleContinueThatWearsOff()
	{
		PlayerPrefs.SetInt("COINS", 15);
		Crash("endless");
		Play("wait 80", "press 1");
		Poopy poopy = Player<Poopy>();
		Assert.False(PopupManager.IsShowing() || poopy.IsDying());
		// 15 coins leave 5, so one continue costs 10.
		Assert.Equal(5, UserManager.Coins);
		Assert.Equal(1, AchievementManager.GetInstance().Get("SAVE_ME"));
		Assert.False(poopy.GetComponent<BoxCollider2D>().enabled);

		Play("swipe 10", "wait 5");
		Assert.False(poopy.GetComponent<BoxCollider2D>().enabled);
		Play("wait 5");
		Assert.True(poopy.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void ACrashAfterAContinueCountsTheDistanceOnce()
	{
		PlayerPrefs.SetInt("COINS", 15);
		Crash("endless", "ball");
		Play("press 1", "swipe 10", "wait 20");
		Add(LevelElement.ElementType.StaticBlock, MainLogic.CurrentHeight + 2);
		Play("swipe 10", "wait 40");

		Assert.Equal("Game over", PopupManager.Title);
		Assert.Equal(Mathf.FloorToInt(MainLogic.CurrentHeight), UserManager.LastDistance);
	}
}
