/*
 * Sets the GameObject's local scale to a portrait or landscape value, applying it in Awake and
 * again whenever the orientation controller's portrait state changes.
 */
using UnityEngine;

public class ScreenOrientationScale : MonoBehaviour {

	public Vector3 PortraitScale;
	public Vector3 LandscapeScale;

	private bool portrait;

	GameObject go;

	private void Awake()
	{
		go = gameObject;
		UpdateScale();
	}

	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdateScale();
		}
	}

	private void UpdateScale()
	{
		portrait = ScreenOrientationController.Instance.Portrait;
		
		if (portrait)
		{
			go.transform.localScale = PortraitScale;
		}
		else
		{
			go.transform.localScale = LandscapeScale;
		}
	}
}
