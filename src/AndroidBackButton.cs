/*
 * Reports an Android back (Escape) key press at most once per half second of real time, with the
 * timestamp shared by all callers because it is static.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour
{
	private const float PressTimeout = 0.5f;

	private static float nextPressTime = 0;

	public static bool Pressed
	{
		get
		{
			if (Application.platform == RuntimePlatform.Android &&
			    Time.realtimeSinceStartup > nextPressTime &&
			    Input.GetKeyDown(KeyCode.Escape))
			{
				nextPressTime = Time.realtimeSinceStartup + PressTimeout;
				return true;
			}
			
			return false;
		}
	}
}
