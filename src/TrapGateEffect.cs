/*
 * Adds player damage to the timed gate. While the gate is closed, a Player in the trigger gets a
 * pooled StunEffect spawned at its position, only during play and no more than once per two
 * seconds. Fire starts the cycle and closes the gate; Disarm stops the cycle and opens the gate.
 */
using UnityEngine;

public abstract class TrapGateEffect : TimedGateEffect
{
	public GameObject StunEffect;
	
	public bool Fatal = true;
	public float StunDuration = 2f;
	public float SpeedMultiplier = 1f;
	public float SpeedAdded = 5f;
	
	float nextDamageTime;

	public void OnTriggerEnter( Collider other )
	{
		if ( other.tag != "Player" )
		{
			return;
		}

		if ( IsClosed() )
		{
			Damage( other );
		}
	}

	/// <summary>
	/// Stay catches a player already inside when the gate closes; the cooldown in Damage limits the
	/// rate.
	/// </summary>
	public void OnTriggerStay( Collider other )
	{
		if ( other.tag != "Player" )
		{
			return;
		}

		if ( IsClosed() )
		{
			Damage( other );
		}
	}

	public void Fire()
	{
		Play();

		Close();
	}

	public void Disarm()
	{
		Stop();

		Open();
	}

	protected virtual void Damage( Collider other )
	{
		if ( Time.time < nextDamageTime )
		{
			return;
		}

		if ( !Singleton<GameManager>.Instance.Game.InPlay )
		{
			return;
		}
		
		GameObject effect = PoolManager.Spawn( StunEffect );
		effect.transform.position = other.transform.position;

		// Hits are at least two seconds apart; the first is allowed because nextDamageTime starts
		// at 0.
		nextDamageTime = Time.time + 2f;
	}
}
