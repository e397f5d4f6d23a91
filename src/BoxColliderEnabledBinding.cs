/*
 * Makes a box collider inert for a false binding value by shrinking its extents to zero, and
 * restores the extents recorded in Awake for true; the component itself is never disabled.
 */
using EZData;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/ColliderEnabled Binding")]
public class BoxColliderEnabledBinding : NguiBooleanBinding
{
	public GameObject ColliderGameObject;
	private BoxCollider boxCollider;
	private Vector3 originalExtents;

	public override void Awake()
	{
		base.Awake();

		if (ColliderGameObject == null)
		{
			ColliderGameObject = gameObject;
		}

		// ColliderGameObject falls back to this object, and it must carry a BoxCollider because
		// the next line reads its extents.
		boxCollider = ColliderGameObject.GetComponent<BoxCollider>();
		originalExtents = boxCollider.extents;
	}
	

	protected override void ApplyNewValue(bool newValue)
	{
		UpdateCollider(newValue);
	}

	private void UpdateCollider(bool enabled)
	{
		if (boxCollider == null)
			return;

		if (!enabled)
		{
			boxCollider.extents = Vector3.zero;
		}
		else
		{
			boxCollider.extents = originalExtents;
		}
	}

}
