using System.Collections;
using EZData;
using UnityEngine;	

/// <summary>
/// A binding that activates it's own GameObject if the
/// path evaluates to true.
/// </summary>
[System.Serializable]
[AddComponentMenu("NGUI/NData/Active Binding")]
public class ActiveBinding : NguiVisibilityBinding
{
	public GameObject Target;				/// The GameObject that will be activated or deactivated (by default, the GameObject on which the ActiveBinding is attached).

	public float Delay;						/// The amount of time the Target is active after the visibility state has changed

	private float deactivationTime;

	/// <summary>
	/// A true value cancels any pending delayed deactivation, because Activate zeroes
	/// deactivationTime.
	/// </summary>
	protected override void ApplyNewValue(bool newValue)
	{
		base.ApplyNewValue(newValue);

		if (newValue)
		{
			Activate();
		}
		else if (Delay <= 0)
		{
			Deactivate();
		}
		else if (gameObject.activeInHierarchy)
		{
			StartCoroutine(ScheduleDeactivation());
		}
	}

	private void Activate()
	{
		if (Target != null)
		{
			Target.SetActive(true);
		}
		else
		{
			gameObject.SetActive(true);
		}
		deactivationTime = 0;
	}


	private void Deactivate()
	{
		if (Target != null)
		{
			Target.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}

		deactivationTime = 0;
	}

	private IEnumerator ScheduleDeactivation()
	{
		deactivationTime = UnityEngine.Time.realtimeSinceStartup + Delay;
		// Activate or Deactivate resetting deactivationTime to zero ends the wait early and skips
		// the deactivation.
		while (deactivationTime > 0 && UnityEngine.Time.realtimeSinceStartup < deactivationTime)
		{
			yield return null;
		}
		if (deactivationTime != 0)
		{
			Deactivate();
		}
	}



}
