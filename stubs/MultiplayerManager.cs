// Stand-in for the multiplayer server: a published score is kept here instead of being sent.
public class MultiplayerManager
{
	private static MultiplayerManager s_instance;

	public int PublishedScore;

	public static MultiplayerManager GetInstance()
	{
		if (s_instance == null) s_instance = new MultiplayerManager();
		return s_instance;
	}

	public void PublishScore()
	{
		PublishedScore = UserManager.LastScore;
	}
}
