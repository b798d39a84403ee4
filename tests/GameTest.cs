using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh engine and game state, then plays through the example's own
/// screen and commands.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Fresh();
	}

	protected static void Fresh()
	{
		Engine.Reset();
		MainLogic.ChallengeData = null;
		MainLogic.CurrentHeight = MainLogic.Score = MainLogic.MaxHeight = 0;
		MainLogic.Reset = true;
		MainLogic.ShowSaveMe = MainLogic.WaitingForPayment = false;
		MainLogic.BlockInput(0);
		RollingBackground.Speed = Vector3.zero;
		PopupManager.Buttons = null;
		UserManager.LastDistance = 0;
	}

	protected static void Start(params string[] args)
	{
		Assert.True(GameScene.Start(args));
	}

	/// <summary>
	/// The status lines that the commands print.
	/// </summary>
	protected static string Play(params string[] commands)
	{
		string[] status = commands.Select(Program.Run).ToArray();
		Assert.All(status, line => Assert.StartsWith("frame", line));
		return string.Join("\n", status);
	}

	protected static LevelElement[] Elements(LevelElement.ElementType type)
	{
		return Object.FindObjectsOfType(typeof(LevelElement)).Cast<LevelElement>().Where(e => e.Type == type).ToArray();
	}

	/// <summary>
	/// A full-width element of the level element template's shape, added through Level.Add.
	/// </summary>
	protected static void Add(LevelElement.ElementType type, float height)
	{
		((Level)Object.FindObjectsOfType(typeof(Level))[0]).Add(new LevelElement { Type = type, Height = height, Scale = new Vector2(6, 1) });
	}

	protected static T[] Children<T>(Component parent) where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => c.transform.parent == parent.transform).ToArray();
	}

	protected static T Player<T>()
	{
		return GameObject.Find("Poopy").GetComponent<T>();
	}

	protected static string Message()
	{
		return GameObject.Find("Message").GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// An endless run (or a challenge) that crashes into a block at height 2, reached near height 9.
	/// </summary>
	protected static void Crash(params string[] args)
	{
		Start(args);
		Play("wait 1");
		Add(LevelElement.ElementType.StaticBlock, MainLogic.CurrentHeight + 2);
		Play("swipe 10", "wait 40");
	}
}
