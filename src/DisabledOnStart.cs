/*
 * Hides its object in Start whenever the application is playing.
 */
using UnityEngine;

public class DisabledOnStart : MonoBehaviour
{
	public void Start()
	{
		if (Application.isPlaying)
			gameObject.SetActive(false);
	}
}
