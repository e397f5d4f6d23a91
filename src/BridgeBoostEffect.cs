/*
 * Pushes a Player-tagged body along its current direction of travel: OnTriggerStay stores the
 * collider, and the next FixedUpdate applies one force of size Boost and then clears it.
 */
using UnityEngine;

public class BridgeBoostEffect : MonoBehaviour
{

	public float Boost = 2.0f;
    private Collider objectCollider;

    public void OnTriggerStay(Collider other)
    {
        if (other.tag != "Player")
        {
            return;
        }

        objectCollider = other;
    }

    public void FixedUpdate()
    {
        if (!objectCollider)
        {
            return;
        }

        Vector3 bump = objectCollider.rigidbody.velocity.normalized * Boost;
        objectCollider.rigidbody.AddForce(bump);

        objectCollider = null;
    }
}
