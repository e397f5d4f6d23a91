/*
 * Base for trigger pads. When a Player enters, the pad locks itself, raises Activated, applies the
 * subclass effect and spawns ActivationEffect. The lock lasts ReactivationDelay, or for good when
 * Reactivates is false.
 */
using UnityEngine;

public abstract class TriggerEffect : MonoBehaviour, IActivateable
{
	public GameObject ActivationEffect;
	
	public bool Reactivates = true;
	public float ReactivationDelay = .25f;
	
	float activationTime;
	
	public event System.EventHandler Activated;
	
	protected Transform t;

	public virtual void Start()
	{
		t = transform;
	}

	public void OnTriggerEnter( Collider other )
	{
		if ( other.tag != "Player" )
		{
			return;
		}

		if ( activationTime > Time.time )
		{
			return;
		}
		
		// Locking before ApplyEffect means that a re-entry caused by the effect itself is ignored.
		Deactivate();
		
		if ( Activated != null )
		{
			Activated( this, System.EventArgs.Empty );
		}
		
		ApplyEffect( other );

		if ( ActivationEffect )
		{
			GameObject effect = PoolManager.Spawn( ActivationEffect );
			effect.transform.position = t.position;
			effect.transform.rotation = t.rotation;
		}
	}
	
	protected void Deactivate()
	{
		if ( Reactivates )
		{
			activationTime = Time.time + ReactivationDelay;
		}
		else
		{
			// float.MaxValue always exceeds Time.time, so the pad never fires again.
			activationTime = float.MaxValue;
		}
	}
	
	protected abstract void ApplyEffect( Collider other );
}
