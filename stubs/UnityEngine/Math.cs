// Stand-in for the Unity engine: vectors, rotations, colours, maths, random numbers and frame time.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 one { get { return new Vector2(1, 1); } }

		public float this[int index]
		{
			// Any other index means y here; Unity throws for an index outside 0 and 1.
			get { return index == 0 ? x : y; }
			set { if (index == 0) x = value; else y = value; }
		}

		public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.x * f, v.y * f); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
	}

	/// <summary>
	/// Holds Euler angles in degrees, each kept within 0 to 360; a product adds the angles.
	/// </summary>
	public struct Quaternion
	{
		private Vector3 m_euler;

		public static Quaternion identity { get { return new Quaternion(); } }
		public Vector3 eulerAngles { get { return m_euler; } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { m_euler = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return Euler(a.m_euler.x + b.m_euler.x, a.m_euler.y + b.m_euler.y, a.m_euler.z + b.m_euler.z);
		}

		private static float Wrap(float angle)
		{
			angle %= 360;
			return angle < 0 ? angle + 360 : angle;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;

		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float PingPong(float t, float length)
		{
			// % keeps the sign of t, so t -1 with length 2 gives -1 here; Unity first wraps t into
			// 0 to twice length and gives 1.
			float phase = t % (2 * length);
			return length - Math.Abs(phase - length);
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with a fixed 0, so the sequence repeats from run to run, unlike Unity, which
		/// seeds its generator differently at each start.
		/// </summary>
		internal static System.Random s_random = new System.Random(0);

		public static int Range(int min, int max) { return s_random.Next(min, max); }
	}

	/// <summary>
	/// Frames run at a steady 60 a second.
	/// </summary>
	public static class Time
	{
		internal static int s_frame;

		public static float time { get { return s_frame / 60f; } }
		public static float smoothDeltaTime { get { return 1 / 60f; } }
	}
}
