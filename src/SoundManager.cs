using UnityEngine;

/// <summary>
/// Plays the clips under Resources/sounds through one AudioSource that outlives the screens.
/// </summary>
public class SoundManager
{
	private const string SOUNDS_PATH = "sounds/";

	private static SoundManager s_instance;
	private AudioSource m_source;

	public static SoundManager GetInstance()
	{
		if (s_instance == null)
		{
			GameObject go = new GameObject("SoundManager");
			Object.DontDestroyOnLoad(go);
			s_instance = new SoundManager();
			s_instance.m_source = go.AddComponent<AudioSource>();
		}
		return s_instance;
	}

	public void PlaySound(string name)
	{
		m_source.PlayOneShot(Resources.Load<AudioClip>(SOUNDS_PATH + name));
	}
}
