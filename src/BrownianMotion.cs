/*
 * Adds a random force to this rigidbody every physics step, with a size of at most Magnitude.
 */
using UnityEngine;

public class BrownianMotion : MonoBehaviour
{
    public float Magnitude = 9.8f;

    private void FixedUpdate()
    {
        Vector3 force = UnityEngine.Random.insideUnitSphere * Magnitude;
        rigidbody.AddForce(force);
    }
}
