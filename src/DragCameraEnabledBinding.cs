/*
 * Enables or disables a UIDragCamera to follow the bound boolean; Awake looks it up once on
 * DragCameraGameObject, which defaults to this object, and a missing component makes updates do
 * nothing.
 */
using EZData;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/DragCamera Enabled Binding")]
public class DragCameraEnabledBinding : NguiBooleanBinding
{
	public GameObject DragCameraGameObject;
	private UIDragCamera dragCamera;
	private Vector3 originalExtents;

	public override void Awake()
	{
		base.Awake();

		if (DragCameraGameObject == null)
		{
			DragCameraGameObject = gameObject;
		}

		dragCamera = DragCameraGameObject.GetComponent<UIDragCamera>();
	}
	
	protected override void ApplyNewValue(bool newValue)
	{
		UpdateDragCamera(newValue);
	}

	private void UpdateDragCamera(bool enabled)
	{
		if (dragCamera == null)
			return;

		dragCamera.enabled = enabled;
	}

}
