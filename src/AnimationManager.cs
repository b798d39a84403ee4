/*
 * Maps a time within a duration to an eased value: Tween turns t into progress from 0 to 1, Ease
 * shapes it by the chosen curve, and Bounce gives the bouncing curve's four arcs.
 */
using System;

/// <summary>
/// The standard easing equations: Tween gives start at t = 0 and start + change at t = duration.
/// </summary>
public static class AnimationManager
{
	public enum AnimationType
	{
		LinearIO,
		EaseIO,
		ElasticEaseIO,
		BounceEaseO,
		BackEaseIO,
		ElasticEaseO,
		BackEaseI
	}

	private const float BACK = 1.70158f;
	private const float BACK_IO = BACK * 1.525f;

	public static float Tween(float t, float start, float change, float duration, AnimationType type)
	{
		// Progress is clamped to 0..1, and a duration of 0 or less jumps to the end; t = 1 over
		// duration 4 gives p = 0.25.
		float p = duration > 0 ? Math.Min(Math.Max(t / duration, 0), 1) : 1;
		return start + change * Ease(p, type);
	}

	private static float Ease(float p, AnimationType type)
	{
		switch (type)
		{
			case AnimationType.EaseIO:
				return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
			case AnimationType.ElasticEaseIO:
				// The ends are returned as given, so the curve meets 0 and 1 exactly.
				if (p == 0 || p == 1) return p;
				double s = Math.Sin((20 * p - 11.125) * 2 * Math.PI / 4.5);
				return (float)(p < 0.5f ? -Math.Pow(2, 20 * p - 10) * s / 2 : Math.Pow(2, -20 * p + 10) * s / 2 + 1);
			case AnimationType.BounceEaseO:
				return Bounce(p);
			case AnimationType.BackEaseIO:
				float q = 2 * p;
				return p < 0.5f ? q * q * ((BACK_IO + 1) * q - BACK_IO) / 2 : ((q - 2) * (q - 2) * ((BACK_IO + 1) * (q - 2) + BACK_IO) + 2) / 2;
			case AnimationType.ElasticEaseO:
				if (p == 0 || p == 1) return p;
				return (float)(Math.Pow(2, -10 * p) * Math.Sin((10 * p - 0.75) * 2 * Math.PI / 3) + 1);
			case AnimationType.BackEaseI:
				return (BACK + 1) * p * p * p - BACK * p * p;
			default:
				return p;
		}
	}

	private static float Bounce(float p)
	{
		const float n = 7.5625f, d = 2.75f;
		if (p < 1 / d) return n * p * p;
		if (p < 2 / d) return n * (p -= 1.5f / d) * p + 0.75f;
		if (p < 2.5f / d) return n * (p -= 2.25f / d) * p + 0.9375f;
		// At p = 1 this gives 7.5625 x (1 - 0.954545)^2 + 0.984375 = 1.
		return n * (p -= 2.625f / d) * p + 0.984375f;
	}
}
