using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The skin under Resources/skin, loaded on first use: its variables (KEY=VALUE lines of
/// "variables"), and its images as sprites and as textures by name. A skin texture takes the place
/// of any sprite whose texture has the same name.
/// </summary>
public static class SkinManager
{
	private const string SKIN_PATH = "skin";

	private static Dictionary<string, string> s_vars;
	private static Sprite[] s_sprites;
	private static Dictionary<string, Texture2D> s_textures;
	private static bool s_bLoaded;

	private static void Load()
	{
		if (s_vars != null) return;
		TextAsset variables = Resources.Load<TextAsset>(SKIN_PATH + "/variables");
		s_bLoaded = variables != null;
		s_vars = s_bLoaded ? variables.text.Split('\n').Where(l => l.Contains("=")).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0].Trim(), p => p[1].Trim()) : new Dictionary<string, string>();
		s_sprites = Resources.LoadAll<Sprite>(SKIN_PATH);
		s_textures = Resources.LoadAll<Texture2D>(SKIN_PATH).ToDictionary(t => t.name);
	}

	/// <summary>
	/// Whether a skin was found.
	/// </summary>
	public static bool IsLoaded()
	{
		Load();
		return s_bLoaded;
	}

	public static bool HasVar(string name)
	{
		Load();
		return s_vars.ContainsKey(name);
	}

	public static string GetVar(string name)
	{
		Load();
		return s_vars[name];
	}

	/// <summary>
	/// The skin's sprites whose names start with prefix, in name order.
	/// </summary>
	public static List<Sprite> GetAllSprites(string prefix)
	{
		Load();
		return s_sprites.Where(s => s.name.StartsWith(prefix)).ToList();
	}

	public static bool HasTexture(string name)
	{
		Load();
		return s_textures.ContainsKey(name);
	}

	public static Texture2D GetTexture(string name)
	{
		Load();
		return s_textures[name];
	}

	public static Sprite ToSprite(this Texture2D texture)
	{
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
