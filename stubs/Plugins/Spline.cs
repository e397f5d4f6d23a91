// Stand-in for the Hermite spline controller plugin: the settings that SplineRoot hands it.
using UnityEngine;

public enum eOrientationMode
{
	NODE,
	TANGENT
}

public enum eWrapMode
{
	ONCE,
	LOOP
}

public class SplineInterpolator
{
	public float Tension = 0.5f;
}

public class HermiteSplineController : MonoBehaviour
{
	public GameObject SplineRoot;
	public float Duration = 10;
	public eOrientationMode OrientationMode = eOrientationMode.NODE;
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public bool AutoClose = true;
	public SplineInterpolator mSplineInterp = new SplineInterpolator();
}
