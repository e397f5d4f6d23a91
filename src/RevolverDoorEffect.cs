/*
 * Turns the optional Roller about its own up axis at Speed degrees per second, stepped in
 * FixedUpdate.
 */
using UnityEngine;

public class RevolverDoorEffect : MonoBehaviour
{
	public GameObject Roller;

	Transform tRoller;
	
	public float Speed = 360f;
	
	public void Start()
	{
		if ( Roller )
		{
			tRoller = Roller.transform;
		}
	}
	
	public void FixedUpdate()
	{
		if ( tRoller )
		{
			tRoller.RotateAround( tRoller.position, tRoller.up, Time.deltaTime * Speed );
		}
	}
}
