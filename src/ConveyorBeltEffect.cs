/*
 * Pushes a Player-tagged body with the constant Force. The force is given in this object's local
 * axes and applied in the physics step after the trigger reports the body.
 */
using UnityEngine;

public class ConveyorBeltEffect : MonoBehaviour
{

	public Vector3 Force = new Vector3(2.0f, 0, 0);
	
	private Transform t;
	private Collider objectCollider;
		
	public void Start() 
	{
		t = transform;
    }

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

        // TransformDirection rotates the vector without scaling it, so turning the belt turns the
        // push with it.
        Vector3 acceleration = t.TransformDirection(Force);
        objectCollider.rigidbody.AddForce(acceleration);

        objectCollider = null;
	}
}
