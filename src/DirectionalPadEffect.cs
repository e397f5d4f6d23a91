/*
 * Redirects a body in the pad's trigger along the pad's forward axis at its current speed times
 * SpeedMultiplier plus SpeedAdded. A nonzero Loft then adds velocity along the pad's up axis.
 */
using UnityEngine;

public class DirectionalPadEffect : TriggerEffect 
{
    public float SpeedMultiplier = 1.0f;
    public float SpeedAdded = 0f;
    public float Loft = 0f;

    protected override void ApplyEffect(Collider other)
    {
        Vector3 playerSpeed = other.rigidbody.velocity;
        // For example, speed 10 with multiplier 1.5 and added 2 gives 17.
        float force = playerSpeed.magnitude * SpeedMultiplier + SpeedAdded;
        other.rigidbody.velocity = transform.TransformDirection(0, 0, 1) * force;
        if (Loft != 0)
        {
            other.rigidbody.velocity += transform.TransformDirection(0, 1, 0) * Loft;
        }
    }
}
