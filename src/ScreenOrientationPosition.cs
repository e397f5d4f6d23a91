/*
 * Moves the GameObject to a portrait or landscape local position. Awake applies the current
 * orientation, and Update polls the orientation controller, reapplying only when the portrait
 * state changes.
 */
using UnityEngine;

public class ScreenOrientationPosition : MonoBehaviour {

	GameObject go;

	public Vector3 PortraitPosition;
	public Vector3 LandscapePosition;

	private bool portrait;


	private void Awake()
	{
		go = gameObject;
		UpdatePosition();
	}

	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdatePosition();
		}
	}

	private void UpdatePosition()
	{
		portrait = ScreenOrientationController.Instance.Portrait;

		if (portrait)
		{
			go.transform.localPosition = PortraitPosition;
		}
		else
		{
			go.transform.localPosition = LandscapePosition;
		}
	}
}
