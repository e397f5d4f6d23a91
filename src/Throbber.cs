/*
 * Animates its own transform every frame: it moves scale between MinThrob and MaxThrob, moves
 * local height between MinBob and MaxBob, and spins by RotateRate degrees per second.
 */
using UnityEngine;

public class Throbber : MonoBehaviour
{
	//	Values for scaling object
	public float MinThrob = 1f;
	public float MaxThrob = 1f;
	public float ThrobRate = 2f;
	private Transform t;

	//	Values for bobbing
	public float MinBob;
	public float MaxBob;
	public float BobRate = 2f;
	public Vector3 RotateRate = new Vector3(0f, 0f, 0f);

	// Use this for initialization.
	public void Start()
	{
		t = transform;
		if (MinThrob != MaxThrob)
		{
			t.localScale = new Vector3(MinThrob + 0.001f, MinThrob, MinThrob + 0.001f);
		}
		if (MinBob != MaxBob)
		{
			t.localPosition = new Vector3(0f, MinBob, 0f);
		}
	}

	// Update is called once per frame.
	public void Update()
	{
		if (MinThrob != MaxThrob)
		{
			// Maps the sine to the range 0 to 1, so the scale sweeps from Min to Max and back; at
			// ThrobRate 2 a full cycle takes about 3.14 seconds.
			float throbPhase = 0.5f + Mathf.Sin(Time.time * ThrobRate) * 0.5f;
			float scale = MinThrob + (MaxThrob - MinThrob) * throbPhase;
			t.localScale = new Vector3(scale + 0.001f, scale, scale + 0.001f);
		}
		if (MinBob != MaxBob)
		{
			float bobPhase = 0.5f + Mathf.Sin(Time.time * BobRate) * 0.5f;
			float y = MinBob + (MaxBob - MinBob) * bobPhase;
			// Sets x and z to zero, so any other local offset is lost.
			t.localPosition = new Vector3(0f, y, 0f);
		}
		if (RotateRate.x != 0f || RotateRate.y != 0f || RotateRate.z != 0f)
		{
			t.Rotate(RotateRate * Time.deltaTime, Space.Self);
		}
	}
}
