using UnityEngine;

/// <summary>
/// Game-wide constants. Speeds are in track units per frame.
/// </summary>
public static class ConstantManager
{
	/// <summary>
	/// Background colours, indexed by a challenge's colour numbers; index 20 is the endless run's.
	/// </summary>
	public static readonly Color[] BK_COLORS =
	{
		new Color(0.98f, 0.87f, 0.85f), new Color(0.99f, 0.91f, 0.80f), new Color(1.00f, 0.96f, 0.80f),
		new Color(0.93f, 0.98f, 0.82f), new Color(0.85f, 0.96f, 0.85f), new Color(0.82f, 0.96f, 0.92f),
		new Color(0.82f, 0.95f, 0.98f), new Color(0.84f, 0.90f, 0.99f), new Color(0.88f, 0.86f, 0.99f),
		new Color(0.94f, 0.85f, 0.98f), new Color(0.99f, 0.85f, 0.93f), new Color(0.95f, 0.78f, 0.76f),
		new Color(0.96f, 0.86f, 0.70f), new Color(0.86f, 0.93f, 0.72f), new Color(0.74f, 0.90f, 0.80f),
		new Color(0.72f, 0.88f, 0.93f), new Color(0.78f, 0.80f, 0.95f), new Color(0.90f, 0.78f, 0.92f),
		new Color(0.90f, 0.90f, 0.86f), new Color(0.86f, 0.88f, 0.90f), new Color(0.95f, 0.95f, 0.95f)
	};

	/// <summary>
	/// Element colours, indexed as BK_COLORS.
	/// </summary>
	public static readonly Color[] COLORS =
	{
		new Color(0.91f, 0.30f, 0.24f), new Color(0.90f, 0.49f, 0.13f), new Color(0.95f, 0.77f, 0.06f),
		new Color(0.60f, 0.80f, 0.20f), new Color(0.18f, 0.80f, 0.44f), new Color(0.10f, 0.74f, 0.61f),
		new Color(0.20f, 0.60f, 0.86f), new Color(0.25f, 0.45f, 0.85f), new Color(0.44f, 0.35f, 0.84f),
		new Color(0.61f, 0.35f, 0.71f), new Color(0.85f, 0.30f, 0.60f), new Color(0.75f, 0.22f, 0.17f),
		new Color(0.83f, 0.33f, 0.00f), new Color(0.45f, 0.62f, 0.13f), new Color(0.15f, 0.68f, 0.38f),
		new Color(0.16f, 0.50f, 0.73f), new Color(0.30f, 0.35f, 0.70f), new Color(0.56f, 0.27f, 0.68f),
		new Color(0.50f, 0.50f, 0.40f), new Color(0.44f, 0.50f, 0.56f), new Color(0.20f, 0.29f, 0.37f)
	};

	public static readonly Color SHADOW_COLOR = new Color(0, 0, 0, 0.3f);

	public const float DECCELERATION = 0.002f;
	/// <summary>
	/// Over 3 x DECCELERATION, so the first braking step of a won run that falls below EPS lands
	/// within it.
	/// </summary>
	public const float EPS = 0.007f;
	public const float MAX_SPEED = 0.3f;

	public const int COIN_VALUE = 1;
	public const int COINS_SAVEME = 10;

	public static readonly bool GOD_MODE = false;
}
