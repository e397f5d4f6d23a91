/*
 * Copies position, rotation and scale from one of two reference transforms, chosen by whether the
 * screen is portrait. Position and rotation are copied in world space, while scale is taken from
 * the reference's local scale. Awake applies the current state, and Update reapplies it only when
 * the controller's portrait state changes.
 */
using UnityEngine;

public class ScreenOrientationTransform : MonoBehaviour {

	public Transform PortraitTransform;
	public Transform LandscapeTransform;
	GameObject go;
	private bool portrait;

	private void Awake()
	{
		go = gameObject;
		UpdateTransform();
	}

	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdateTransform();
		}
	}

	private void UpdateTransform()
	{
		portrait = ScreenOrientationController.Instance.Portrait;

		if (portrait)
		{
			go.transform.position = PortraitTransform.position;
			go.transform.rotation = PortraitTransform.rotation;
			go.transform.localScale = PortraitTransform.localScale;
		}
		else
		{
			go.transform.position = LandscapeTransform.position;
			go.transform.rotation = LandscapeTransform.rotation;
			go.transform.localScale = LandscapeTransform.localScale;
		}
	}
}
