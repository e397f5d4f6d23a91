/*
 * Keeps the screen orientation in step with the device's physical pose and reports whether the
 * screen is portrait. Awake and each Update read Input.deviceOrientation. A landscape or portrait
 * pose sets Orientation, which applies it to Screen.orientation, starts a one-second cooldown and
 * raises OnOrientationChange. Face-up, face-down and unknown poses leave the orientation
 * unchanged. After each pass, the portrait flag is recomputed from the screen size, and
 * OnPortraitChange fires when it flips.
 */
using UnityEngine;

public class ScreenOrientationController : Singleton<ScreenOrientationController>
{
	public delegate void OrientationChanged();
	public delegate void PortraitChanged();

	public event OrientationChanged OnOrientationChange;
	public event PortraitChanged OnPortraitChange;

	private ScreenOrientation orientation;
	public ScreenOrientation Orientation
	{
		get { return orientation; }
		private set
		{
			if (orientation == value)
			{
				return;
			}
			orientation = value;
			Screen.orientation = Orientation;
			// Until this time, UpdateOrientation returns early, so the screen orientation changes
			// at most once per Timeout.
			nextOrientationChange = Time.realtimeSinceStartup + Timeout;
			if (OnOrientationChange != null)
			{
				OnOrientationChange();
			}
		}
	}

	private bool portrait;
	public bool Portrait
	{
		get
		{
			// Reads the screen size directly rather than the cached field, so callers see the
			// current dimensions even between UpdateOrientation passes.
			return Screen.height > Screen.width;
		}
		private set
		{
			if (portrait == value)
			{
				return;
			}
			portrait = value;
			if (OnPortraitChange != null)
			{
				OnPortraitChange();
			}
		}
	}

	private float nextOrientationChange;
	private float Timeout = 1.0f;

	public void Awake()
	{
		UpdateOrientation();
	}

	public void Update()
	{
		UpdateOrientation();
	}

	private void UpdateOrientation()
	{
		if (Time.realtimeSinceStartup < nextOrientationChange)
		{
			return;
		}

		switch (Input.deviceOrientation)
		{
		case DeviceOrientation.LandscapeLeft:
			Orientation = ScreenOrientation.LandscapeLeft;
			break;
		case DeviceOrientation.LandscapeRight:
			Orientation = ScreenOrientation.LandscapeRight;
			break;
		case DeviceOrientation.Portrait:
			Orientation = ScreenOrientation.Portrait;
			break;
		case DeviceOrientation.PortraitUpsideDown:
			Orientation = ScreenOrientation.PortraitUpsideDown;
			break;
		}
		Portrait = Screen.height > Screen.width;
	}
}
