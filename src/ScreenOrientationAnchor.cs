/*
 * Switches a UIAnchor on the same GameObject between a portrait and a landscape side and relative
 * offset. Awake applies the current orientation, and Update polls the orientation controller,
 * reapplying only when the portrait state differs from the last one applied.
 */
using UnityEngine;

public class ScreenOrientationAnchor : MonoBehaviour {
	public UIAnchor.Side PortraitSide = UIAnchor.Side.Center;
	public UIAnchor.Side LandscapeSide = UIAnchor.Side.Center;
	public Vector2 PortraitOffset = Vector2.zero;
	public Vector2 LandscapeOffset = Vector2.zero;

	private bool portrait;
	private UIAnchor anchor;

	private void Awake()
	{
		anchor = GetComponent<UIAnchor>();
		UpdateAnchor();
	}

	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdateAnchor();
		}
	}

	private void UpdateAnchor()
	{
		portrait = ScreenOrientationController.Instance.Portrait;

		if (portrait)
		{
			anchor.side = PortraitSide;
			anchor.relativeOffset = PortraitOffset;
		}
		else
		{
			anchor.side = LandscapeSide;
			anchor.relativeOffset = LandscapeOffset;
		}
	}
}
