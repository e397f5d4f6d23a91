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
		this.t = base.transform;
		// Equal min and max turns the effect off, and the scale set in the editor is left alone.
		if (this.MinThrob != this.MaxThrob)
		{
			this.t.localScale = new Vector3(this.MinThrob + 0.001f, this.MinThrob, this.MinThrob + 0.001f);
		}
		if (this.MinBob != this.MaxBob)
		{
			this.t.localPosition = new Vector3(0f, this.MinBob, 0f);
		}
	}

	// Update is called once per frame.
	public void Update()
	{
		if (this.MinThrob != this.MaxThrob)
		{
			// Sine mapped from -1..1 to 0..1. At ThrobRate 2 one full pulse takes about 3.14
			// seconds.
			float throbPhase = 0.5f + Mathf.Sin(Time.time * this.ThrobRate) * 0.5f;
			float scale = this.MinThrob + (this.MaxThrob - this.MinThrob) * throbPhase;
			// X and Z get 0.001 more than Y, so the object is never exactly uniform in scale.
			this.t.localScale = new Vector3(scale + 0.001f, scale, scale + 0.001f);
		}
		if (this.MinBob != this.MaxBob)
		{
			float bobPhase = 0.5f + Mathf.Sin(Time.time * this.BobRate) * 0.5f;
			float y = this.MinBob + (this.MaxBob - this.MinBob) * bobPhase;
			// X and Z are set to 0, so bobbing pins the object to its parent's vertical axis.
			this.t.localPosition = new Vector3(0f, y, 0f);
		}
		if (this.RotateRate.x != 0f || this.RotateRate.y != 0f || this.RotateRate.z != 0f)
		{
			// RotateRate is in degrees per second, so spin speed does not depend on frame rate.
			this.t.Rotate(this.RotateRate * Time.deltaTime, Space.Self);
		}
	}
}
