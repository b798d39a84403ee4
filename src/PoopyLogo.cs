/*
 * Makes the logo breathe: x and y scale swing between 0.75 and 0.85, out of phase, about 1.6 times
 * a second.
 */
using UnityEngine;

public class PoopyLogo : MonoBehaviour
{
	public GameObject Ball;
	public GameObject Shadow;

	public void Start()
	{
	}

	public void Update()
	{
		float scaleX = 0.8f + 0.05f * Mathf.Cos(10f * Time.time);
		float scaleY = 0.8f + 0.05f * Mathf.Sin(10f * Time.time);

		transform.localScale = new Vector3(scaleX, scaleY, 1);
	}
}
