using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// L looks a key up in the text table (KEY=VALUE lines of the resource "texts"), falling back to
/// the key; NL marks a string that L leaves as it is.
/// </summary>
public static class LocalizationExtension
{
	private static Dictionary<string, string> s_texts;
	private static readonly HashSet<string> s_notLocalized = new HashSet<string>();

	public static string L(this string key)
	{
		if (s_notLocalized.Contains(key)) return key;
		if (s_texts == null)
			s_texts = Resources.Load<TextAsset>("texts").text.Split('\n').Where(l => l.Contains("=")).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
		string text;
		return s_texts.TryGetValue(key, out text) ? text : key;
	}

	public static string NL(this string text)
	{
		s_notLocalized.Add(text);
		return text;
	}
}
