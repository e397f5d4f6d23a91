/*
 * Shows or hides Target with a separate flag for each orientation. Update polls the orientation
 * controller and reapplies only when the portrait state changes.
 */
using UnityEngine;

public class ScreenOrientationActive : MonoBehaviour {
	
	public GameObject Target;
	public bool PortraitActive = true;
	public bool LandscapeActive = true;
	
	private bool portrait;
	
	private void Awake()
	{
		UpdateActive();
	}
	
	private void Update()
	{
		if (portrait != ScreenOrientationController.Instance.Portrait)
		{
			UpdateActive();
		}
	}
	
	private void UpdateActive()
	{
		portrait = ScreenOrientationController.Instance.Portrait;
		
		if (portrait)
		{
			Target.SetActive(PortraitActive);
		}
		else
		{
			Target.SetActive(LandscapeActive);
		}
	}
}
