/*
 * Spins the Roller like a revolving door, with the sign set by Direction. A colliding rigidbody is
 * deflected off the roller. Its velocity is reflected about the contact normal and scaled by
 * SpeedMultiplier. A tangential push of SpeedAdded is then added along the roller's surface.
 */
using UnityEngine;

public class RollerEffect : CollisionEffect
{
    public enum RollerDirection
    {
        Clockwise,
        Anticlockwise
    }

    public GameObject Roller;

    Transform tRoller;

    public float Speed = 360f;

    public RollerDirection Direction;

    public float SpeedMultiplier = 1f;
    public float SpeedAdded = 5f;

    public override void Start()
    {
        base.Start();
        if (Roller)
        {
            tRoller = Roller.transform;
        }
    }

    public void FixedUpdate()
    {
        bool clockwise = Direction == RollerDirection.Clockwise;
        float angle = clockwise ? Speed : -Speed;
        if (tRoller)
        {
            tRoller.RotateAround(tRoller.position, tRoller.up, Time.deltaTime * angle);
        }
    }

    protected override void ApplyEffect(Collision collision)
    {
        Rigidbody rigidbody = collision.rigidbody;
        ContactPoint contact = collision.contacts[0];
        Vector3 velocity = rigidbody.velocity;
        // Uses tRoller, which Start sets only when Roller is assigned; only the first contact
        // point is considered.
        Vector3 axis = tRoller.up;
        bool clockwise = Direction == RollerDirection.Clockwise;
        Vector3 otherContactNormal = clockwise ? contact.normal : -contact.normal;
        // The cross product of the contact normal and the roller's up axis lies along the roller
        // surface; negating the normal for Anticlockwise reverses this push.
        Vector3 tangent = Vector3.Cross(otherContactNormal, axis);
        float speed = velocity.magnitude * SpeedMultiplier;
        Vector3 path = (tangent * SpeedAdded);
        // Example: speed 10, SpeedMultiplier 1 and SpeedAdded 5 give a reflected vector of length
        // 10 plus a 5-unit push, so the result is between 5 and 15 in magnitude depending on the
        // angle.
        velocity = Vector3.Reflect(velocity.normalized * speed, contact.normal) + path;
        rigidbody.velocity = velocity;
    }
}
