/*
 * Drives runs through the shared GameTest harness. Each test seeds static game state or
 * PlayerPrefs, starts a run kind with Start, feeds scripted steps to Play, and then asserts on
 * static state. The tests cover what each run kind shows at its start, how endless and challenge
 * runs finish once they pass their end, and how SaveScore splits rewards and best score by run
 * kind. Fresh separates runs started within one test.
 */
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	/// <summary>
	/// Fetches the overlay component anew on each call, so assertions made after Fresh read the
	/// overlay that is current at that moment.
	/// </summary>
	private static PurchaseOverlay Purchase()
	{
		return OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>();
	}

	[Fact]
	public void EachKindOfRunSetsItsStart()
	{
		Start("endless");
		Play("wait 1");
		// An endless run uses background color 20, shows no tool overlay and keeps the pause
		// button visible.
		Assert.Equal(ConstantManager.BK_COLORS[20], Camera.main.backgroundColor);
		Assert.Null(GameObject.Find("ToolOverlay"));
		Assert.True(Purchase().PauseButton.activeSelf);

		Fresh();
		Start("challenge", "2");
		Play("wait 1");
		// Challenge 2 starts at height 80, checked to one decimal place. It stores 2 as LASTCOLOR,
		// which is the same index its background color uses.
		Assert.Equal(80, MainLogic.CurrentHeight, 1);
		Assert.Equal(2, PlayerPrefs.GetInt("LASTCOLOR"));
		Assert.Equal(ConstantManager.BK_COLORS[2], Camera.main.backgroundColor);
		Assert.True(Purchase().gameObject.activeSelf && Purchase().Tutorial.activeSelf && Purchase().PauseButton.activeSelf);

		Fresh();
		Start("challenge", "0");
		Play("wait 1");
		// Challenge 0 hides both the overlay and its tutorial.
		Assert.False(Purchase().gameObject.activeSelf || Purchase().Tutorial.activeSelf);

		Fresh();
		Start("alltexts");
		Play("wait 1");
		// The alltexts run shows the overlay and tutorial but hides the pause button.
		Assert.True(Purchase().gameObject.activeSelf && Purchase().Tutorial.activeSelf);
		Assert.False(Purchase().PauseButton.activeSelf);
	}

	[Fact]
	public void AnEndlessRunPastEndBrakesToAStopAndEnds()
	{
		// A best score of 50 sits below the final 120, so the test can see MAX_SCORE rise.
		PlayerPrefs.SetInt("MAX_SCORE", 50);
		MainLogic.CurrentHeight = 119;
		Start("endless");
		Play("wait 1", "swipe 10", "wait 5");
		// These values are captured after the end has been crossed, so the next checks measure
		// only braking.
		float height = MainLogic.CurrentHeight, speed = RollingBackground.Speed.y;

		Play("wait 10");
		Assert.Equal(height, MainLogic.CurrentHeight);
		// Height holds while speed drops by 3 times DECCELERATION per step: over 10 steps that is
		// 30 times DECCELERATION, checked to four places.
		Assert.Equal(speed - 10 * 3 * ConstantManager.DECCELERATION, RollingBackground.Speed.y, 4);
		Assert.Equal(GameScene.GAME_SCREEN, ScreenManager.GetInstance().GetScreenName());

		Assert.Contains("applause", Play("wait 40"));
		Assert.Equal("EndGameScreen", ScreenManager.GetInstance().GetScreenName());
		// Ending stores 120 as the best, pays the score truncated to an int, counts one game and
		// publishes 120.
		Assert.Equal(120, PlayerPrefs.GetInt("MAX_SCORE"));
		Assert.Equal((int)MainLogic.Score, UserManager.LastReward);
		Assert.Equal(1, AchievementManager.GetInstance().Get("GAMES_PLAYED"));
		Assert.Equal(120, MultiplayerManager.GetInstance().PublishedScore);
	}

	[Fact]
	public void AChallengeRunPastItsEndPointIsCompleted()
	{
		MainLogic.Reset = false;
		MainLogic.CurrentHeight = 79;
		Start("challenge", "1");
		Play("wait 1", "swipe 10", "wait 60");

		Assert.Equal("EndGameScreen", ScreenManager.GetInstance().GetScreenName());
		// The challenge ends completed, pays its Reward and records a distance of 40.
		Assert.True(MainLogic.ChallengeData.Completed);
		Assert.Equal(MainLogic.ChallengeData.Reward, UserManager.LastReward);
		Assert.Equal(40, UserManager.LastDistance);
	}

	[Fact]
	public void ACrossingAtAlmostNoSpeedStillEnds()
	{
		// Starting just below the end lets a 0.1 swipe test that even a near-zero speed still
		// reaches the end screen.
		MainLogic.CurrentHeight = 119.9995f;
		Start("endless");
		Play("wait 1", "swipe 0.1", "wait 1");

		Assert.Equal("EndGameScreen", ScreenManager.GetInstance().GetScreenName());
	}

	[Fact]
	public void SaveScorePaysByKindOfRunAndKeepsTheBestScore()
	{
		Start("challenge", "0");
		Play("wait 1");
		// SaveScore is an instance method, so the first MainLogic found in the scene is used.
		MainLogic game = Object.FindObjectsOfType(typeof(MainLogic))[0] as MainLogic;
		PlayerPrefs.SetInt("MAX_SCORE", 50);

		// Height 30 is below the best of 50, so MAX_SCORE stays 50 while the challenge Reward is
		// paid.
		MainLogic.CurrentHeight = 30;
		game.SaveScore();
		Assert.Equal(MainLogic.ChallengeData.Reward, UserManager.LastReward);
		Assert.Equal(50, PlayerPrefs.GetInt("MAX_SCORE"));

		// Once PLAYED_TUTORIAL is set, saving this challenge pays nothing.
		PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
		game.SaveScore();
		Assert.Equal(0, UserManager.LastReward);

		// A completed challenge pays CompletedReward instead of Reward.
		MainLogic.ChallengeData.Index = 3;
		MainLogic.ChallengeData.Complete(game);
		game.SaveScore();
		Assert.Equal(MainLogic.ChallengeData.CompletedReward, UserManager.LastReward);

		// With no challenge the save counts as endless. A score of 12.7 pays 12, and a height of
		// 60.9 beats 50 and stores 60.
		MainLogic.ChallengeData = null;
		MainLogic.CurrentHeight = 60.9f;
		MainLogic.Score = 12.7f;
		game.SaveScore();
		Assert.Equal(12, UserManager.LastReward);
		Assert.Equal(60, PlayerPrefs.GetInt("MAX_SCORE"));
		Assert.Equal(1, AchievementManager.GetInstance().Get("GAMES_PLAYED"));
		Assert.Equal(2, AchievementManager.GetInstance().Get("SCORE_CONSECUTIVE_HIGH"));
	}
}
