/*
 * Runs a repeating timer chain. Play schedules ScheduleEffect after InitialDelay. ScheduleEffect
 * then invokes UpdateEffect after the next entry of Times, cycling through the array. Each
 * UpdateEffect applies the subclass effect, raises Activated and schedules the next step. The
 * playing flag blocks a duplicate chain and lets stale callbacks stop themselves.
 */
using UnityEngine;

public abstract class TimedEffect : MonoBehaviour, IActivateable
{
	public bool PlayOnAwake = true;
	
	public float InitialDelay;
	
	/// <summary>
	/// Example: with {2,3}, activations fall at InitialDelay+2, then 3 later, then 2, and so on; an
	/// empty array ends the chain at the first ScheduleEffect.
	/// </summary>
	public float[] Times = { 2f, 2f };
	
	/// <summary>
	/// Stop does not reset this, so a replay resumes at the entry after the last one used.
	/// </summary>
	int timeIndex;
	
	bool playing;

	public bool Playing
	{
		get { return playing; }
	}
	
	public event System.EventHandler Activated;

	public virtual void Start()
	{
		if ( PlayOnAwake )
		{
			Play();
		}
	}
	
	/// <summary>
	/// The playing flag guards against a second timer chain; Stop cancels a pending Invoke, so a
	/// replay starts the only chain.
	/// </summary>
	public void Play()
	{
		if ( playing )
		{
			return;
		}
		
		playing = true;

		Invoke( "ScheduleEffect", InitialDelay );
	}
	
	public void Stop()
	{
		if ( !playing )
		{
			return;
		}
		
		playing = false;
		CancelInvoke( "ScheduleEffect" );
		CancelInvoke( "UpdateEffect" );
	}

	void ScheduleEffect()
	{
		if ( !playing )
		{
			return;
		}

		if ( timeIndex >= Times.Length )
		{
			return;
		}

		Invoke( "UpdateEffect", Times[timeIndex++] );

		// Wraps after the last entry has been taken, so the next call starts again at Times[0].
		if ( timeIndex >= Times.Length )
		{
			timeIndex = 0;
		}
	}
	
	void UpdateEffect()
	{
		if ( !playing )
		{
			return;
		}

		Activate();
	}
	
	protected void Activate()
	{
		ApplyEffect();
		SendActivatedEvent();
		ScheduleEffect();
	}
	
	protected void SendActivatedEvent()
	{
		if ( Activated != null )
		{
			Activated( this, System.EventArgs.Empty );
		}
	}
	
	protected abstract void ApplyEffect();
}
