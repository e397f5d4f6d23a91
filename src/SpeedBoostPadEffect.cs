/*
 * On a player trigger, sets the body's speed to speed × SpeedMultiplier + SpeedAdded and keeps its
 * direction; with SpeedAdded 2, a speed of 4 becomes 6.
 */
using UnityEngine;

public class SpeedBoostPadEffect : TriggerEffect
{
	public float SpeedMultiplier = 1f;
	public float SpeedAdded;

	protected override void ApplyEffect( Collider other )
	{
		Vector3 velocity = other.rigidbody.velocity;
		
		float speed = velocity.magnitude;
		speed = speed * SpeedMultiplier + SpeedAdded;

		other.rigidbody.velocity = velocity.normalized * speed;
	}
}
