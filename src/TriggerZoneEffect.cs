/*
 * A trigger pad with no effect of its own; it only raises Activated and spawns the activation
 * effect.
 */
using UnityEngine;

public class TriggerZoneEffect : TriggerEffect
{
	protected override void ApplyEffect( Collider other )
	{
	}
}
