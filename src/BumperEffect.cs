/*
 * Bounces a colliding player straight off the bumper and makes the Bumper model jitter in scale.
 * The jitter then decays toward its resting scale.
 */
using UnityEngine;

public class BumperEffect : CollisionEffect
{
    public GameObject Bumper;
    public float SpeedMultiplier = 1.0f;
    public float SpeedAdded = 5.0f;

    private Transform bumperTransform;
    private Vector3 bumperScaleStart;

    private const float RumbleDuration = 0.25f;
    private float rumbleMagnitude;
    private float rumbleMagnitudeVelocity;
    private float rumbleScale;

    public override void Start()
    {
        base.Start();

        // Bumper must be assigned. Its starting scale is the rest value that the rumble jitters
        // around.
        bumperTransform = Bumper.transform;
        bumperScaleStart = bumperTransform.localScale;
    }

    public void Update()
    {
        // Once SmoothDamp brings the magnitude down to 0.01, the scale is no longer changed.
        if (rumbleMagnitude > 0.01f)
        {
            rumbleMagnitude = Mathf.SmoothDamp(rumbleMagnitude, 0.0f, ref rumbleMagnitudeVelocity, RumbleDuration);
            bumperTransform.localScale = bumperScaleStart + UnityEngine.Random.insideUnitSphere * rumbleMagnitude;            
        }
    }

    protected override void ApplyEffect(Collision collision)
    {
        // Bounce the player off.
        Rigidbody body = collision.rigidbody;
        ContactPoint contact = collision.contacts[0];

        // This replaces the velocity rather than adding to it, so the outgoing speed is SpeedAdded
        // along the reversed normal of the first contact, whatever the incoming speed was.
        body.velocity = -contact.normal * SpeedAdded;

        // With a smoothing time of 0.25 s, Update's SmoothDamp decays this back under the 0.01
        // cutoff.
        rumbleMagnitude = 0.25f;
    }
}
