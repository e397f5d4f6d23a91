/*
 * Switches a UIRoot's manual height between a portrait value and a landscape value, falling back
 * to the UIRoot on the same GameObject when none is assigned. Update reapplies the height only
 * when the controller's portrait state changes.
 */
using UnityEngine;

public class ScreenOrientationUIRoot : MonoBehaviour {

	public UIRoot UIRoot;
	private bool portrait;

	/// <summary>
	/// These fields are private and not serialized, so the heights cannot be changed from the
	/// inspector.
	/// </summary>
	int PortraitManualHeight = 1300;
	int LandscapeManualHeight = 768;

	private void Awake()
	{
		if (this.UIRoot == null)
		{
			this.UIRoot = GetComponent<UIRoot>();
		}
		UpdateUIRoot();
	}

	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdateUIRoot();
		}
	}

	private void UpdateUIRoot()
	{
		portrait = ScreenOrientationController.Instance.Portrait;
		
		if (portrait)
		{
			this.UIRoot.manualHeight = PortraitManualHeight;
		}
		else
		{
			this.UIRoot.manualHeight = LandscapeManualHeight;
		}
	}
}
