/*
 * Plays endless runs and checks coin pickup, kicker jumps, landing on a slow-down, and the crash
 * and ditch deaths that end in the continue popup, through the status lines and the game's state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	[Fact]
	public void CoinsAddUpAndAKickerJumpsOverTheBlockOntoTheSlowDown()
	{
		Start("endless");
		Play("wait 1");
		int coins = Elements(LevelElement.ElementType.Coin).Length;

		// Seven rounds of a swipe and 10 frames of waiting collect four coins, and each collected
		// coin leaves the scene.
		Assert.Contains("coin", Play(Enumerable.Repeat(new[] { "swipe 10", "wait 10" }, 7).SelectMany(c => c).ToArray()));
		Assert.Equal(4, UserManager.Coins);
		Assert.Equal(coins - 4, Elements(LevelElement.ElementType.Coin).Length);

		Assert.Contains("jump", Play("swipe 10", "wait 10"));
		Assert.Equal("Wheeeeee!", Message());
		Assert.True(Player<Poopy>().IsFloating());

		// Fifty frames later the player has landed on the slow-down, which brings the vertical
		// scroll speed to 0.
		Assert.Contains("slow", Play("wait 50"));
		Assert.False(Player<Poopy>().IsFloating() || Player<Poopy>().IsDying());
		Assert.Equal(0, RollingBackground.Speed.y);
	}

	[Fact]
	public void AKickerLaunchesOnlyOnce()
	{
		Start("endless");
		Play("wait 1");
		Add(LevelElement.ElementType.StaticKicker, 2);

		string status = Play("swipe 7", "wait 90");
		Assert.Equal(2, Regex.Matches(status, "jump").Count);
		Assert.False(Player<Poopy>().IsFloating());
	}

	[Fact]
	public void ACrashPlaysTheDeathThenAsksToContinue()
	{
		Crash("endless");
		Poopy poopy = Player<Poopy>();
		Assert.Equal("Ouch!", Message());
		Assert.True(poopy.IsDying() && poopy.DeadPoopySprite.enabled && !poopy.PoopySprite.enabled);
		Assert.StartsWith("anim_die", poopy.DeadPoopySprite.sprite.name);
		Assert.False(PopupManager.IsShowing());

		Play("wait 80");
		Assert.Equal("Game over", PopupManager.Title);
		Assert.Equal(new[] { "No", "$c|10" }, PopupManager.Buttons);
	}

	[Fact]
	public void AFallIntoADitchShrinksThePlayerThenAsksToContinue()
	{
		Start("endless");
		Play("wait 1");
		Add(LevelElement.ElementType.Ditch, 2);
		Play("swipe 10", "wait 55");
		Poopy poopy = Player<Poopy>();
		Assert.True(poopy.IsFalling() && !poopy.IsDying());
		// After 55 frames the player is shrinking in the ditch, below a tenth of unit scale, and
		// no popup is showing yet.
		Assert.True(poopy.transform.localScale.x < 0.1f);
		Assert.False(PopupManager.IsShowing());

		Play("wait 30");
		Assert.Equal("Game over", PopupManager.Title);
		Assert.False(poopy.IsFalling());
	}
}
