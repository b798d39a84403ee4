using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overlays are objects of the screen, found by name and shown or hidden.
/// </summary>
public class OverlayManager
{
	private static OverlayManager s_instance;
	private readonly Dictionary<string, GameObject> m_overlays = new Dictionary<string, GameObject>();

	public static OverlayManager GetInstance()
	{
		if (s_instance == null) s_instance = new OverlayManager();
		return s_instance;
	}

	public GameObject GetOverlay(string name)
	{
		GameObject overlay;
		// A hidden overlay can no longer be found by name, so each is kept once found until its
		// screen ends.
		if (!m_overlays.TryGetValue(name, out overlay) || overlay == null)
			m_overlays[name] = overlay = GameObject.Find(name);
		return overlay;
	}

	public void SetVisible(bool visible, string name)
	{
		GetOverlay(name).SetActive(visible);
	}
}
