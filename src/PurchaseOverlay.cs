using UnityEngine;

/// <summary>
/// The purchase overlay shows or hides its tutorial and pause-button children.
/// </summary>
public class PurchaseOverlay : MonoBehaviour
{
	public GameObject Tutorial;
	public GameObject PauseButton;

	public void SetTutorial(bool visible)
	{
		Tutorial.SetActive(visible);
	}

	public void SetPauseButton(bool visible)
	{
		PauseButton.SetActive(visible);
	}
}
