using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Debug values, read from PlayerPrefs as strings under "DEBUG_" and the name; absent, the
/// type's default.
/// </summary>
public static class DebugManager
{
	public static T Get<T>(string name)
	{
		string value = PlayerPrefs.GetString("DEBUG_" + name, null);
		return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}
}
