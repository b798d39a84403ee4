using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the screen from the arguments, then plays it from commands typed one a line,
/// printing a status line after each.
/// </summary>
public static class Program
{
	private const string USAGE = "usage: swipe DY | hold N | wait N | press I | screen NAME";

	public static int Main(string[] args)
	{
		if (!GameScene.Start(args))
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- [endless | challenge N | alltexts] [ball]");
			return 2;
		}
		Console.WriteLine(Status());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0) Console.WriteLine(Run(line));
		}
		return 0;
	}

	/// <summary>
	/// swipe DY: one frame of a touch moving DY pixels up; hold N: N frames of a still touch; wait N:
	/// N frames without a touch; press I: popup button I; screen NAME: go to that screen.
	/// </summary>
	public static string Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float number = 0;
		bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (words.Length == 2 && words[0] == "screen")
			ScreenManager.GetInstance().Go(words[1]);
		else if (!hasNumber)
			return USAGE;
		else if (words[0] == "swipe")
			Frames(1, new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, number) });
		else if (words[0] == "hold")
			Frames((int)number, new Touch { phase = TouchPhase.Stationary });
		else if (words[0] == "wait")
			Frames((int)number);
		else if (words[0] != "press")
			return USAGE;
		else if (PopupManager.IsShowing() && number >= 0 && number < PopupManager.Buttons.Length)
			PopupManager.Press((int)number);
		else
			return "no popup button " + words[1];
		return Status();
	}

	private static void Frames(int count, params Touch[] touches)
	{
		Input.touches = touches;
		for (int i = 0; i < count; i++) Engine.Frame();
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// Frame, height, score, speed, coins, screen, the player's message while it shows, the sounds
	/// played since the last status, and the popup if one shows.
	/// </summary>
	public static string Status()
	{
		GameObject message = GameObject.Find("Message");
		string text = message != null && message.GetComponent<MeshRenderer>().enabled ? message.GetComponent<TextMesh>().text : "";
		string status = string.Format(CultureInfo.InvariantCulture, "frame {0} | height {1:0.00} | score {2:0.00} | speed {3:0.000} | coins {4} | screen {5} | message \"{6}\" | sounds {7}",
			Engine.FrameCount, MainLogic.CurrentHeight, MainLogic.Score, RollingBackground.Speed.y, UserManager.Coins, ScreenManager.GetInstance().GetScreenName(), text, string.Join(",", AudioSource.Played));
		AudioSource.Played.Clear();
		if (PopupManager.IsShowing())
			status += " | popup " + PopupManager.Title + ": " + string.Join(" / ", PopupManager.Texts.Select(t => "\"" + t + "\"")) + " " + string.Join(" ", PopupManager.Buttons.Select((b, i) => "[" + i + " " + b + "]"));
		return status;
	}
}
