/*
 * Turns the command-line arguments into a run and builds the game screen from code. Start reads
 * the arguments and stores the chosen challenge in MainLogic.ChallengeData. It then registers
 * Build with Engine under the screen's name and asks ScreenManager to load that screen, which runs
 * Build. Build creates the camera, prefab templates, the Level with its shape templates,
 * MainLogic, the rolling background, the player with a ScrollerBall or a Poopy component, and the
 * overlays.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Does Unity's part for the game screen: picks the run from the arguments and builds the screen
/// as the scene holds it.
/// </summary>
public static class GameScene
{
	public const string GAME_SCREEN = "GameScreen";
	public const string ALL_TEXTS_SCREEN = "AllTextsScreen";

	/// <summary>
	/// Arguments: [endless | challenge N | alltexts] [ball]. Sets MainLogic.ChallengeData (challenge
	/// 0 is the tutorial), registers the screen and loads it; false for arguments it does not know.
	/// </summary>
	public static bool Start(params string[] args)
	{
		// A trailing "ball" is taken off before the mode is read; for example, challenge 3 ball
		// gives ball true and run challenge 3.
		bool ball = args.Length > 0 && args[args.Length - 1] == "ball";
		string[] run = ball ? args.Take(args.Length - 1).ToArray() : args;
		string mode = run.Length > 0 ? run[0] : "endless";
		int n = 0;
		// Challenge needs exactly one more word, a non-negative integer; any other mode allows no
		// more words. So challenge alone, challenge -1 and endless 2 are rejected, while no
		// arguments at all mean endless.
		if (run.Length > (mode == "challenge" ? 2 : 1) || (mode == "challenge" && (run.Length < 2 || !int.TryParse(run[1], out n) || n < 0))) return false;
		// Challenge n plays level points n*40 to n*40+40, and its colours wrap over 20 indexes: n
		// = 3 gives 120 to 160, background 3, previous 2, next 4; n = 0 gives previous 19.
		if (mode == "challenge")
			MainLogic.ChallengeData = new Challenge { Index = n, File = "level", StartingPoint = n * 40, EndPoint = n * 40 + 40, BackgroundColor = n % 20, PrevColor = (n + 19) % 20, NextColor = (n + 1) % 20, DefaultColor = n % 20, Reward = 10, CompletedReward = 2 };
		else if (mode == "alltexts")
			MainLogic.ChallengeData = new Challenge { Index = 1, File = "alltexts", StartingPoint = 0, EndPoint = 40, BackgroundColor = 20, PrevColor = 20, NextColor = 20, DefaultColor = 20 };
		else if (mode == "endless")
			MainLogic.ChallengeData = null;
		else
			return false;

		string screen = mode == "alltexts" ? ALL_TEXTS_SCREEN : GAME_SCREEN;
		// Registered before Go, because loading a name with no registered builder builds nothing.
		Engine.RegisterScreen(screen, delegate { Build(ball); });
		ScreenManager.GetInstance().Go(screen);
		return true;
	}

	public static void Build(bool ball)
	{
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

		// Prefabs are taken out of the scene, so these templates get no Awake or Update of their
		// own.
		GameObject text = Prefab("Text");
		text.AddComponent<MeshRenderer>();
		LevelElement element = Prefab("LevelElement").AddComponent<LevelElement>();
		element.TextTemplate = text.AddComponent<TextMesh>();
		element.FontTemplate = new Font();

		GameObject main = new GameObject("Main");
		Level level = main.AddComponent<Level>();
		level.LevelElementTemplate = element.gameObject;
		level.ShapeTemplates = new[] { "Block", "Coin", "Kicker", "Ditch", "SlowDown" }.Select(Shape).ToArray();
		// The element's shape template is the first one, Block.
		element.ShapeTemplate = level.ShapeTemplates[0];
		main.AddComponent<MainLogic>();
		RollingBackground roller = main.AddComponent<RollingBackground>();
		roller.TemplateBackground = Prefab("Background");
		roller.TemplateBackground.AddComponent<SpriteRenderer>();

		// The player stands at y 2; an element of height h reaches it at MainLogic height h + 8.
		GameObject player = new GameObject("Poopy");
		player.transform.position = new Vector3(0, 2, 0);
		player.transform.localScale = new Vector3(0.22f, 0.22f, 1);
		// Overlap multiplies the box size by lossyScale, so the player's box is 4 x 0.22 = 0.88
		// units a side.
		player.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
		GameObject message = Child(player, "Message");
		message.transform.position += new Vector3(0, 0.8f, 0);
		message.AddComponent<MeshRenderer>();
		message.AddComponent<TextMesh>();
		if (ball)
		{
			ScrollerBall scroller = player.AddComponent<ScrollerBall>();
			scroller.Ball = Child(player, "Ball");
			scroller.Top = Sprite(scroller.Ball, "Top");
			scroller.Center = Sprite(scroller.Ball, "Center");
			scroller.Bottom = Sprite(scroller.Ball, "Bottom");
			scroller.Shadow = Child(player, "Shadow");
			scroller.ShadowTop = Sprite(scroller.Shadow, "ShadowTop");
			scroller.ShadowCenter = Sprite(scroller.Shadow, "ShadowCenter");
			scroller.ShadowBottom = Sprite(scroller.Shadow, "ShadowBottom");
			scroller.Message = message;
		}
		else
		{
			Poopy poopy = player.AddComponent<Poopy>();
			poopy.Ball = Child(player, "Ball");
			poopy.PoopySprite = Sprite(poopy.Ball, "PoopySprite");
			poopy.DeadPoopySprite = Sprite(poopy.Ball, "DeadPoopySprite");
			poopy.Message = message;
		}

		GameObject overlay = new GameObject("PurchaseOverlay");
		PurchaseOverlay purchase = overlay.AddComponent<PurchaseOverlay>();
		purchase.Tutorial = Child(overlay, "Tutorial");
		purchase.PauseButton = Child(overlay, "PauseButton");
		// An empty object that OverlayManager can find by this name.
		new GameObject("ToolOverlay");
		new GameObject("Logo").AddComponent<PoopyLogo>().transform.position = new Vector3(0, 4, 0);
	}

	private static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		Engine.MakePrefab(prefab);
		return prefab;
	}

	/// <summary>
	/// A shape template: a blank placeholder sprite whose texture is named after the shape, and a
	/// trigger box.
	/// </summary>
	private static GameObject Shape(string name)
	{
		// A 2 by 2 trigger box, so at scale 1 it reaches one unit each side of the centre.
		GameObject shape = Prefab(name);
		shape.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		shape.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		return shape;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// The child starts at the parent's world position before it is attached.
		child.transform.position = parent.transform.position;
		child.transform.parent = parent.transform;
		return child;
	}

	private static SpriteRenderer Sprite(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<SpriteRenderer>();
	}
}
