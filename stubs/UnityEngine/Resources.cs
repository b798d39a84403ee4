// Stand-in for the Unity engine: assets read from the Resources folder beside the build output. A .xml or .txt
// file is a TextAsset, a .png a Sprite or Texture2D, a .wav an AudioClip, each named after its file.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>
		/// Gives null when no file of that name and type is there.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string folder = Path.Combine(Root, Path.GetDirectoryName(path));
			if (!Directory.Exists(folder)) return null;
			return Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Select(file => Asset(file, type)).FirstOrDefault(asset => asset != null);
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder)) return new T[0];
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(file => file, StringComparer.Ordinal).Select(file => Asset(file, typeof(T))).OfType<T>().ToArray();
		}

		private static Object Asset(string file, Type type)
		{
			string extension = Path.GetExtension(file).ToLowerInvariant();
			Type kind = extension == ".xml" || extension == ".txt" ? typeof(TextAsset)
				: extension == ".wav" ? typeof(AudioClip)
				: extension == ".png" ? (type == typeof(Texture2D) ? typeof(Texture2D) : typeof(Sprite))
				: null;
			if (kind == null || !type.IsAssignableFrom(kind)) return null;

			// Each file gives the same asset every time, and its sprite shares its texture.
			string key = kind.Name + ":" + file;
			Object asset;
			if (s_cache.TryGetValue(key, out asset)) return asset;
			if (kind == typeof(TextAsset))
				asset = new TextAsset(File.ReadAllText(file));
			else if (kind == typeof(AudioClip))
				asset = new AudioClip();
			else if (kind == typeof(Texture2D))
			{
				// A PNG keeps its width and height at bytes 16 and 20 of its header.
				byte[] png = File.ReadAllBytes(file);
				asset = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
			}
			else
			{
				Texture2D texture = (Texture2D)Asset(file, typeof(Texture2D));
				asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			s_cache[key] = asset;
			return asset;
		}
	}
}
