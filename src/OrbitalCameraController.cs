using UnityEngine;

/// <summary>
/// Keeps the camera above the followed object, looking down at the planet's centre, and shakes it
/// while a rumble lasts.
/// </summary>
public class OrbitalCameraController : Singleton<OrbitalCameraController>
{
	public Transform Target;
	public float Distance = 15;
	public float MinDistance = 10;
	public float MaxDistance = 30;
	public float SmoothTime = 0.3f;

	private Vector3 velocity;
	private float rumbleMagnitude;
	private float rumbleEnd;

	public void StartFollowing(Transform target)
	{
		Target = target;
	}

	/// <summary>
	/// 0 at MinDistance, 1 at MaxDistance.
	/// </summary>
	public float GetDistanceFraction()
	{
		return Mathf.Clamp01((Distance - MinDistance) / (MaxDistance - MinDistance));
	}

	public void Rumble(float magnitude, float duration)
	{
		rumbleMagnitude = magnitude;
		rumbleEnd = Time.time + duration;
	}

	void LateUpdate()
	{
		if (Target == null)
		{
			return;
		}
		Vector3 up = Target.position.normalized;
		Vector3 goal = Target.position + up * Distance;
		transform.position = Vector3.SmoothDamp(transform.position, goal, ref velocity, SmoothTime);
		if (Time.time < rumbleEnd)
		{
			transform.position += Random.insideUnitSphere * rumbleMagnitude;
		}
		transform.LookAt(Target.position, transform.up);
	}
}
