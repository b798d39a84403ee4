// Stand-in for the Unity engine: touches (set by the host), vibration, sound and saved preferences.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
	}

	public static class Handheld
	{
		/// <summary>
		/// There is no vibration motor here.
		/// </summary>
		public static void Vibrate() { }
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Plays nothing aloud: the names of the clips played are kept, in order, for the host to read.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public static readonly List<string> Played = new List<string>();

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) Played.Add(clip.name);
		}
	}

	/// <summary>
	/// Kept in memory for as long as the process runs.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static void DeleteAll() { s_values.Clear(); }

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}
}
