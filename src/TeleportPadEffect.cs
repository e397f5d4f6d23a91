/*
 * Teleports the player to ArrivalDestination's ArrivalOffset point. It clears the player's spin
 * and relaunches it along the destination's forward axis at the scaled speed. A destination that
 * is itself a teleport pad is told first. That pad locks itself through Deactivate, so the
 * arriving player is not sent straight back, and it shows its arrival effect after
 * ArrivalEffectDelay.
 */
using UnityEngine;

public class TeleportPadEffect : TriggerEffect
{
	public float ArrivalEffectDelay = 1f;

	public float SpeedMultiplier = 1f;
	public float SpeedAdded;
	
	public GameObject ArrivalDestination;
	public GameObject ArrivalEffect;
	public Vector3 ArrivalOffset = new Vector3(0,.3f,0);

public void OnTeleportArrival(Collider other)
{
	Invoke("ShowArrivalEffect", ArrivalEffectDelay);
	Deactivate();
}

	protected override void ApplyEffect( Collider other )
	{
		// With no destination nothing moves, though the base has already raised Activated and
		// still spawns ActivationEffect.
		if (!ArrivalDestination) return;
		
		//inform the arrival destination a teleport has occurred
		TeleportPadEffect handler = ArrivalDestination.GetComponent<TeleportPadEffect>();
		if (handler) handler.OnTeleportArrival(other);
		
		Vector3 velocity = other.rigidbody.velocity;
		
		float speed = velocity.magnitude;
		speed = speed * SpeedMultiplier + SpeedAdded;
		
		Transform arrivalT = ArrivalDestination.transform;

		other.transform.position = arrivalT.TransformPoint( ArrivalOffset );
		// The rigidbody position is set too, so the physics body matches the moved transform.
		other.rigidbody.position = other.transform.position;
		other.rigidbody.angularVelocity = Vector3.zero;
		// Example: speed 8 with SpeedMultiplier 1 and SpeedAdded 2 leaves the destination along
		// its forward axis at 10.
		other.rigidbody.velocity = arrivalT.TransformDirection( 0, 0, 1 ) * speed;
		
		Singleton<PlayerController>.Instance.OnTeleported( this );
	}

	void ShowArrivalEffect()
	{
		if ( ArrivalEffect )
		{
			GameObject effect = PoolManager.Spawn( ArrivalEffect );
			effect.transform.position = t.position + ArrivalOffset;
			effect.transform.rotation = t.rotation;
		}
	}
}
