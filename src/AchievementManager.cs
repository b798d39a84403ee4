/*
 * Stores each achievement as an integer in PlayerPrefs under ACHIEVEMENT_ plus its name, starting
 * from 0.
 */
using UnityEngine;

/// <summary>
/// Achievement values, kept in PlayerPrefs.
/// </summary>
public class AchievementManager
{
	public enum TargetType
	{
		Increment,
		Overwrite,
		IfLarger
	}

	private static AchievementManager s_instance;

	public static AchievementManager GetInstance()
	{
		if (s_instance == null) s_instance = new AchievementManager();
		return s_instance;
	}

	public void Track(string name, int value, TargetType type)
	{
		int current = Get(name);
		// With 5 stored, IfLarger 3 keeps 5, Overwrite 3 stores 3 and Increment 3 stores 8.
		if (type == TargetType.IfLarger && value <= current) return;
		PlayerPrefs.SetInt("ACHIEVEMENT_" + name, type == TargetType.Increment ? current + value : value);
	}

	public int Get(string name)
	{
		return PlayerPrefs.GetInt("ACHIEVEMENT_" + name, 0);
	}
}
