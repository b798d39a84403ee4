using UnityEngine;

/// <summary>
/// One challenge: the stretch of a level file it plays, its colours (indexes into
/// ConstantManager's colours) and rewards. Index 0 is the tutorial. Completion is kept in
/// PlayerPrefs.
/// </summary>
public class Challenge
{
	public int Index;
	public string File;
	public int StartingPoint;
	public int EndPoint;
	public int BackgroundColor;
	public int PrevColor;
	public int NextColor;
	public int DefaultColor;
	public int Reward;
	public int CompletedReward;

	public bool Completed
	{
		get { return PlayerPrefs.GetInt("CHALLENGE_COMPLETED_" + Index) != 0; }
	}

	/// <summary>
	/// Completing the tutorial also marks it played, so it pays its reward once.
	/// </summary>
	public void Complete(MainLogic game)
	{
		PlayerPrefs.SetInt("CHALLENGE_COMPLETED_" + Index, 1);
		if (Index == 0) PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
	}
}
