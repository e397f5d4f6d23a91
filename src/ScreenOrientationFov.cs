/*
 * Sets the field of view of the camera on the same GameObject to a portrait or landscape value,
 * applying it in Awake and again whenever the controller's portrait state changes.
 */
using UnityEngine;

public class ScreenOrientationFov : MonoBehaviour {

	public float PortraitFov;
	public float LandscapeFov;

	private bool portrait;

	private void Awake()
	{
		UpdateFov();
	}

	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdateFov();
		}
	}

	private void UpdateFov()
	{
		portrait = ScreenOrientationController.Instance.Portrait;

		if (portrait)
		{
			camera.fov = PortraitFov;
		}
		else
		{
			camera.fov = LandscapeFov;
		}
	}
}
