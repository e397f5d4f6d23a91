/*
 * Turns the timer into a two-state gate in which each activation toggles State. Open and Close do
 * nothing when the gate is already in the target state. Otherwise they run the subclass's visual
 * hook, play the matching clip if both an AudioSource and the clip exist, and then set State.
 */
using UnityEngine;

public abstract class TimedGateEffect : TimedEffect
{
	public enum GateState
	{
		Open,
		Closed
	}
	
	public GameObject Gate;
	
 	public AudioClip OpenSound;
 	public AudioClip CloseSound;
	
	/// <summary>
	/// Subclasses read this in Start to decide where the gate begins.
	/// </summary>
	public GateState State = GateState.Closed;

	public override void Start()
	{		
		base.Start();
	}

	public bool IsOpen()
	{
		return State == GateState.Open;
	}
	
	public bool IsClosed()
	{
		return State == GateState.Closed;
	}
	
	public void Toggle()
	{
		if ( IsOpen() )
		{
			Close();
		}
		else
		{
			Open();
		}
	}

	public void Open()
	{
		if ( IsOpen() )
		{
			return;
		}

		OpenGateEffect();
		
		if ( audio && OpenSound )
		{
			audio.PlayOneShot( OpenSound );
		}
		
		// State changes after the hook, so a hook still sees the previous state through IsOpen.
		State = GateState.Open;
	}
	
	public void Close()
	{
		if ( IsClosed() )
		{
			return;
		}
		
		CloseGateEffect();

		if ( audio && CloseSound )
		{
			audio.PlayOneShot( CloseSound );
		}

		State = GateState.Closed;
	}

	protected override void ApplyEffect()
	{
		Toggle();
	}
	
	abstract protected void OpenGateEffect();

	abstract protected void CloseGateEffect();
}
