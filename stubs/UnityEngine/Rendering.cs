// Stand-in for the Unity engine: renderers, text, sprites, textures, the camera and the screen. Nothing is drawn;
// they hold what the scripts set.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }

	public enum TextAlignment { Left, Center, Right }

	public class Font : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public int fontSize;
		public float offsetZ;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
		public Color color = Color.white;
	}

	public class Texture2D : Object
	{
		public int width;
		public int height;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture };
		}
	}

	/// <summary>
	/// An orthographic camera that shows 5 units above and below its centre.
	/// </summary>
	public class Camera : Behaviour
	{
		private const float HALF_HEIGHT = 5;

		public Color backgroundColor;

		public static Camera main { get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(); } }

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			float unit = 2 * HALF_HEIGHT / Screen.height;
			return transform.position + new Vector3((point.x - Screen.width / 2f) * unit, (point.y - Screen.height / 2f) * unit, point.z);
		}
	}

	public static class Screen
	{
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
		public static float dpi { get { return 160; } }
	}
}
