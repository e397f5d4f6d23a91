/*
 * Holds spline playback settings and copies them into a HermiteSplineController, activating this
 * object and making it the controller's SplineRoot.
 */
using UnityEngine;

public class SplineRoot : MonoBehaviour
{
	public eOrientationMode OrientationMode;
	public eWrapMode WrapMode;
	public float Duration = 10f;
	public bool AutoClose = true;

	public float Tension = 0.5f;

	public void Apply(HermiteSplineController controller)
	{
		gameObject.SetActive(true);

		controller.Duration = Duration;
		controller.OrientationMode = OrientationMode;
		controller.WrapMode = WrapMode;
		controller.AutoClose = AutoClose;
		controller.SplineRoot = gameObject;
		controller.mSplineInterp.Tension = Tension;
	}
}
