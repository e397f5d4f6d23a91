/*
 * Rescales this object every frame by its horizontal distance from a viewport point of the list's
 * draggable camera: at MinDistanceClamp or nearer it gets MaxScale, at MaxDistanceClamp or farther
 * MinScale, linearly in between.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/Draggable Camera Selection Binding")]
public class DraggableCameraScaleBinding : MonoBehaviour 
{
	private Transform t;
	private UIDraggableCamera draggableCamera;
	private NguiListItemTemplate listItemTemplate;

	public Vector3 MinScale = new Vector3(1, 1, 1);
	public Vector3 MaxScale = new Vector3(1, 1, 1);
	public Vector3 ViewportSelectionPoint = new Vector3(0.5f, 0.5f, 0);
	public float MinDistanceClamp = 0.01f;
	public float MaxDistanceClamp = 1.2f;

	void Start() 
	{
		t = transform;
		// Start needs an NguiListItemTemplate among the parents; its DraggableCamera supplies the
		// camera.
		draggableCamera = NguiUtils.GetComponentInParents<NguiListItemTemplate>(gameObject).DraggableCamera;
	}
	
	void Update() 
	{
		UpdateScale();
	}

	private void UpdateScale()
	{
		Vector3 point = draggableCamera.camera.ViewportToWorldPoint(ViewportSelectionPoint);
		// Only x comes from the camera point; y and z are this object's, so the distance is purely
		// horizontal.
		point = new Vector3(point.x, t.position.y, t.position.z);

		Vector3 direction = t.position - point;

		float distance = direction.magnitude;
		distance = Mathf.Clamp(distance, MinDistanceClamp, MaxDistanceClamp);

		float diff = MaxDistanceClamp - MinDistanceClamp;
		// 1 at the near clamp, 0 at the far one; with the defaults 0.01 and 1.2, a distance of
		// 0.605 gives 1 − 0.595/1.19 = 0.5.
		float percentage = 1 - ((distance - MinDistanceClamp) / diff);

		float scaleX = NGUIMath.Lerp(MinScale.x, MaxScale.x, percentage);
		float scaleY = NGUIMath.Lerp(MinScale.y, MaxScale.y, percentage);
		float scaleZ = NGUIMath.Lerp(MinScale.z, MaxScale.z, percentage);

		t.localScale = new Vector3(scaleX, scaleY, scaleZ);
	}

}
