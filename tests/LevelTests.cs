/*
 * Loads challenge levels from named files and checks the heights, attributes, captions and coins
 * that come out, and that an added element is built one frame later. Load starts challenge 1 and
 * swaps in the file name before the first frame, so that frame reads the given file; it returns
 * the scene's elements lowest first.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	private static LevelElement[] Load(string file)
	{
		Start("challenge", "1");
		MainLogic.ChallengeData.File = file;
		Play("wait 1");
		return Object.FindObjectsOfType(typeof(LevelElement)).Cast<LevelElement>().OrderBy(e => e.Height).ToArray();
	}

	[Fact]
	public void RelativeHeightsChainFromThePreviousElement()
	{
		// Stores a best score of 42, which the element checked below shows as its text.
		PlayerPrefs.SetString("$BEST", "42");
		// A device whose locale writes decimals with a comma reads the level's points the same.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		LevelElement[] loaded;
		// The finally puts the culture back even if loading throws, so later tests keep their
		// locale.
		try { loaded = Load("heights").Where(e => e.Type != LevelElement.ElementType.Coin).ToArray(); }
		finally { CultureInfo.CurrentCulture = culture; }

		// "+5" counts from zero, not from the challenge's start, so it lies before the range (30 to 90)
		// and is skipped, but "+30" still counts from it.
		LevelElement block = loaded.Single(e => e.Type == LevelElement.ElementType.StaticBlock);
		LevelElement kicker = loaded.Single(e => e.Type == LevelElement.ElementType.StaticKicker);
		LevelElement best = loaded.Single(e => e.Text == "42");
		Assert.Equal(new[] { 35f, 35f, 37.5f }, new[] { block.Height, kicker.Height, best.Height });
		Assert.Equal(new Vector2(2, 1), block.Scale);
		Assert.Equal(new Vector2(-1, 2), block.Params);
		Assert.Equal(1.5f, block.Position);
		Assert.Equal("right", best.TextAlign);
		Assert.Equal("Kicker", kicker.ShapeTemplate.name);
		Assert.Equal(LevelElement.MovementType.Bounce, kicker.Movement);
		Assert.DoesNotContain(loaded, e => e.Text == "skipped");
	}

	[Fact]
	public void AChallengeAddsLevelCaptionsAndCoins()
	{
		LevelElement[] loaded = Load("heights");

		Assert.Equal(new[] { "Level 1", "Level 2" }, loaded.Where(e => e.Text.StartsWith("Level")).Select(e => e.Text));
		Assert.Equal(new[] { 30.5f, 73f }, loaded.Where(e => e.Text.StartsWith("Level")).Select(e => e.Height));
		// Coins every 5 from 35 up to 85, and the level's own at 95 is past the range.
		Assert.Equal(Enumerable.Range(7, 11).Select(i => i * 5f), loaded.Where(e => e.Type == LevelElement.ElementType.Coin).Select(e => e.Height));
	}

	[Fact]
	public void AnElementWithoutTypeStopsTheParse()
	{
		LevelElement[] blocks = Load("notype").Where(e => e.Type == LevelElement.ElementType.StaticBlock).ToArray();

		// Only the block at 40, which comes before the element without a type, is loaded; none
		// after it are.
		Assert.Equal(new[] { 40f }, blocks.Select(e => e.Height));
	}

	[Fact]
	public void AnAddedCopyIsBuiltOnTheNextFrame()
	{
		Start("endless");
		Play("wait 1");
		Level level = (Level)Object.FindObjectsOfType(typeof(Level))[0];
		TextMesh template = level.LevelElementTemplate.GetComponent<LevelElement>().TextTemplate;
		level.Add(new LevelElement { Type = LevelElement.ElementType.Text, TextTemplate = template, Text = "added", Height = 3, Scale = new Vector2(10, 1), Speed = 7 });
		LevelElement added = Object.FindObjectsOfType(typeof(LevelElement)).Cast<LevelElement>().Single(e => e.Text == "added");
		// The element is in the scene at once but is not initialized until a frame runs.
		Assert.False(added.IsInitialized());

		Play("wait 1");
		Assert.True(added.IsInitialized());
		Assert.Equal(3, added.Height);
		// Height 3 is kept, but the Speed of 7 that was given comes back as 1, and the text is
		// built at font size 24.
		Assert.Equal(1, added.Speed);
		Assert.Equal(24, Children<TextMesh>(added).Single().fontSize);
	}
}
