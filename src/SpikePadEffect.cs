/*
 * A spike pad driven by the timed gate cycle. The starting position is closed, and the open
 * position is Distance lower in local space. Update eases the spikes toward the current target.
 * While the pad is closed, a Player in the trigger gets a pooled StunEffect spawned at its
 * position, only during play and at most once per two seconds.
 */
using UnityEngine;

public class SpikePadEffect : TimedGateEffect
{
	public GameObject StunEffect;
	
	public float Distance = 1f;
	public float Duration = .25f;
	public float StunDuration = 2f;
	public float SpeedMultiplier = 1f;
	public float SpeedAdded = 5f;
	
	Vector3 openOffset;
	Vector3 openPosition;
	Vector3 closedPosition;
	Vector3 gateTarget = Vector3.zero;
	Vector3 gateVelocity = Vector3.zero;
	
	float nextDamageTime;
	
	Transform gateTransform;

	public override void Start()
	{
		base.Start();
		
		gateTransform = Gate.transform;
		
		closedPosition = gateTransform.position;
		openPosition = gateTransform.TransformPoint( 0, -Distance, 0 );
		gateTarget = IsOpen() ? openPosition : closedPosition;
		
		if ( IsOpen() )
		{
			gateTransform.position = openPosition;
		}
	}
	
	public void Update()
	{
		// With the default Duration of 0.25, the smooth time is 0.0625.
		gateTransform.position = Vector3.SmoothDamp( gateTransform.position, gateTarget, ref gateVelocity, Duration * .25f );
	}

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
	/// Checking on Stay as well catches a player already standing on the pad when it closes;
	/// Damage's cooldown limits the rate.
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

		// Close runs at once, even if Play returned early because the cycle was already running.
		Close();
	}

	public void Disarm()
	{
		Stop();

		Open();
	}

	protected override void OpenGateEffect()
	{
		gateTarget = openPosition;
	}

	protected override void CloseGateEffect()
	{
		gateTarget = closedPosition;
	}

	void Damage( Collider other )
	{
		// nextDamageTime starts at 0, so the first hit is allowed; later hits are at least two
		// seconds apart.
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
		
		nextDamageTime = Time.time + 2f;
	}
}
