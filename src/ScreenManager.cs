using UnityEngine;

/// <summary>
/// Screens are Unity levels, loaded by name.
/// </summary>
public class ScreenManager
{
	private static ScreenManager s_instance;

	public static ScreenManager GetInstance()
	{
		if (s_instance == null) s_instance = new ScreenManager();
		return s_instance;
	}

	public void Go(string name)
	{
		Application.LoadLevel(name);
	}

	public string GetScreenName()
	{
		return Application.loadedLevelName;
	}
}
