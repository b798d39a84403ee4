/*
 * Plays the game scene and checks the background tiles, the wobble of the player and the logo, and
 * a challenge's tile colours; tiles are found as sprite renderers named Background.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BackgroundTests : GameTest
{
	private static SpriteRenderer[] Tiles()
	{
		return Object.FindObjectsOfType(typeof(SpriteRenderer)).Cast<SpriteRenderer>().Where(r => r.name == "Background").ToArray();
	}

	[Fact]
	public void TilesScrollAreReplacedAndThePlayerWobbles()
	{
		Start("endless");
		Play("wait 1");
		SpriteRenderer[] first = Tiles();
		Assert.Equal(9, first.Length);
		Assert.All(first, t => Assert.StartsWith("background", t.sprite.name));

		Play("swipe 10", "wait 20", "swipe 10", "wait 20", "swipe 10", "wait 20");
		SpriteRenderer[] now = Tiles();
		// Some tiles from the first frame are destroyed by now, and a destroyed object compares
		// equal to null.
		Assert.Contains(first, t => t == null);
		Assert.InRange(now.Length, 5, 7);
		Assert.All(now, t => Assert.True(t.transform.position.y < 12.3f));
		float[] heights = now.Select(t => t.transform.position.y).OrderBy(y => y).ToArray();
		Assert.InRange(heights[0], -8, -4.4f);
		// With the heights sorted, each pair of neighbours must be 3.5 apart to three decimals, so
		// the tiles stack evenly.
		Assert.All(heights.Skip(1).Zip(heights, (a, b) => a - b), gap => Assert.Equal(3.5f, gap, 3));

		float scale = GameObject.Find("Poopy").transform.localScale.x;
		// The player's x scale must have moved off 0.22 yet stay within 0.05 of it.
		Assert.NotEqual(0.22f, scale);
		Assert.InRange(scale, 0.17f, 0.27f);
	}

	[Fact]
	public void AChallengeTintsItsFirstTilesWithThePreviousColour()
	{
		Start("challenge", "1");
		Play("wait 1");

		Color[] colours = Tiles().Select(t => t.color).ToArray();
		Assert.Contains(ConstantManager.BK_COLORS[0], colours);
		Assert.Contains(ConstantManager.BK_COLORS[1], colours);
		Assert.DoesNotContain(Color.white, colours);
	}

	[Fact]
	public void TheLogoWobbles()
	{
		Start("endless");
		Play("wait 30");

		Vector3 scale = GameObject.Find("Logo").transform.localScale;
		Assert.Equal(0.8f + 0.05f * Mathf.Cos(5), scale.x, 4);
		Assert.Equal(0.8f + 0.05f * Mathf.Sin(5), scale.y, 4);
	}
}
