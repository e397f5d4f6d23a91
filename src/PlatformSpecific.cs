/*
 * Deactivates its object at Awake unless running on the chosen Platform.
 */
using UnityEngine;

public class PlatformSpecific : MonoBehaviour
{
	public RuntimePlatform Platform;

	public void Awake()
	{
		if (Application.platform != Platform)
			gameObject.SetActive(false);
	}
}
