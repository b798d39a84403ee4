/*
 * Builds an endless level and checks each element type's caption, shape, shadow and collider, then
 * how moving, rotating, orbiting, fading and spinning elements change over ten frames. First takes
 * the lowest element of a type. Shapes lists an element's child sprite renderers highest
 * sortingOrder first, so index 0 is the shape and index 1 its shadow.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ElementTests : GameTest
{
	private static LevelElement First(LevelElement.ElementType type)
	{
		return Elements(type).OrderBy(e => e.Height).First();
	}

	private static SpriteRenderer[] Shapes(LevelElement element)
	{
		return Children<SpriteRenderer>(element).OrderByDescending(r => r.sortingOrder).ToArray();
	}

	[Fact]
	public void ElementsAreBuiltWithTheirTextShapeAndShadow()
	{
		Start("endless");
		Play("wait 1");

		TextMesh caption = Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Single(t => t.text == "Swipe up!");
		Assert.Equal(48, caption.fontSize);
		Assert.Equal(TextAnchor.MiddleCenter, caption.anchor);
		// The caption takes the colour of COLORS[20] with its alpha forced to 1.
		Assert.Equal(new Color(ConstantManager.COLORS[20].r, ConstantManager.COLORS[20].g, ConstantManager.COLORS[20].b, 1), caption.color);
		Assert.Equal(-8, caption.transform.position.y, 3);

		LevelElement block = First(LevelElement.ElementType.StaticBlock);
		SpriteRenderer[] shapes = Shapes(block);
		Assert.Equal(-25, block.transform.position.y, 3);
		Assert.Equal(ConstantManager.COLORS[20], shapes[0].color);
		Assert.Equal(1.8f, shapes[0].transform.localScale.x, 3);
		Assert.Equal(ConstantManager.SHADOW_COLOR, shapes[1].color);
		Assert.Equal(0.07f, shapes[1].transform.position.x - shapes[0].transform.position.x, 3);
		Assert.False(shapes[1].GetComponent<Collider2D>().enabled);

		SpriteRenderer[] kicker = Shapes(First(LevelElement.ElementType.StaticKicker));
		Assert.Equal(ConstantManager.BK_COLORS[20], kicker[0].color);
		Assert.False(kicker[1].enabled);
		// A ditch has just one child sprite renderer, with no shadow beside it.
		Assert.Single(Shapes(First(LevelElement.ElementType.Ditch)));
		Assert.Equal(new Vector2(3, 3), Shapes(First(LevelElement.ElementType.SlowDown))[0].GetComponent<BoxCollider2D>().size);
	}

	[Fact]
	public void ElementsMoveRotateOrbitFadeAndSpin()
	{
		Start("endless");
		Play("wait 1");
		((Level)Object.FindObjectsOfType(typeof(Level))[0]).Add(new LevelElement { Type = LevelElement.ElementType.RotatingBlock, Height = 100, Scale = new Vector2(1, 1), NoShadow = true });
		Play("wait 1");
		// NoShadow tells the block added above apart from the level's own rotating blocks.
		Transform unshadowed = Shapes(Elements(LevelElement.ElementType.RotatingBlock).Single(e => e.NoShadow))[0].transform;
		LevelElement moving = First(LevelElement.ElementType.MovingBlock), pivot = First(LevelElement.ElementType.PivotRotatingBlock);
		Transform rotating = Shapes(First(LevelElement.ElementType.RotatingBlock))[0].transform, coin = Shapes(First(LevelElement.ElementType.Coin))[0].transform;
		SpriteRenderer warning = Shapes(First(LevelElement.ElementType.Warning))[0];
		float x = moving.transform.position.x, angle = rotating.rotation.eulerAngles.z, spin = coin.rotation.eulerAngles.y, alpha = warning.color.a, turned = unshadowed.rotation.eulerAngles.z;
		Vector3 orbit = pivot.transform.position;

		Play("wait 10");
		Assert.NotEqual(x, moving.transform.position.x);
		// In 10 frames the level's rotating block turns 20 degrees, 2 a frame, while the added one
		// turns 10, 1 a frame; the coin spins 20 about y.
		Assert.Equal(angle + 20, rotating.rotation.eulerAngles.z, 3);
		Assert.Equal(turned + 10, unshadowed.rotation.eulerAngles.z, 3);
		Assert.Equal(spin + 20, coin.rotation.eulerAngles.y, 3);
		Assert.NotEqual(alpha, warning.color.a);
		Assert.NotEqual(orbit, pivot.transform.position);
		Vector3 centre = new Vector3(0, -60, 0);
		// The pivot block's distance from (0, -60) must stay 1.2 after it moves, so it orbits that
		// point at that radius.
		Assert.Equal(1.2f, (float)System.Math.Sqrt(System.Math.Pow(pivot.transform.position.x - centre.x, 2) + System.Math.Pow(pivot.transform.position.y - centre.y, 2)), 3);
	}
}
