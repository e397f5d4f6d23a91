using UnityEngine;
using System;

/// <summary>
/// Defines the behavior of the fireworks effect. 
/// 
/// Each effect can be randomly configured between the bounds defined by publicly
/// accessible and modifiable fields such as Colors, MinSpeed, MaxSpeed, etc.
/// </summary>
public class FireworksEffectController : MonoBehaviour
{
	/// <summary>
	/// List of possible colors for this firework effect
	/// </summary>
	public Color[] Colors;

	public float MinAltitude = 6f;	// Min altitude of the firework
	public float MaxAltitude = 7f;	// Max altitude of the firework
	public float MinSpeed = 0.75f;	// Min speed of the firework
	public float MaxSpeed = 2f;	// Max speed of the firework
	public float MaxAngle = 30f;


	/// <summary>
	/// Pooled instances are reused, so Activate also runs on every later spawn to re-randomize
	/// position, colour and speed.
	/// </summary>
	void Start()
	{
		PoolObject spawnData = GetComponent<PoolObject>();
		if (spawnData)
		{
			// register for OnSpawned events to configure the effect
			spawnData.Spawned += this.OnSpawned;
		}

		// Get this party started!!!
		Activate();
	}

	void OnSpawned(object sender, EventArgs e)
	{
		// Handle spawn
		Activate();
	}

	//
	// Start the fireworks!
	//
	private void Activate()
	{
		float altitude = UnityEngine.Random.Range(MinAltitude, MaxAltitude);

		// choose a random launch pad
		Vector3 padPos = UnityEngine.Random.onUnitSphere * altitude;
		// Pads are compared by direction from the origin, so only the player's direction matters,
		// not its distance.
		Vector3 playerPos = Singleton<PlayerController>.Instance.transform.position;

		// Up to ten tries to find a pad within MaxAngle of the player; if none qualifies, the last
		// random pad is kept.
		for (int i = 0; i < 10; i++)
		{
			padPos = UnityEngine.Random.onUnitSphere * altitude;
			float angle = Vector3.Angle(padPos, playerPos);
			if (angle < MaxAngle) break;
		}

		transform.position = padPos;

		// choose a random color
		int colorIndex = UnityEngine.Random.Range(0, Colors.Length);
		particleSystem.startColor = Colors[colorIndex];

		// choose a random speed
		particleSystem.startSpeed = UnityEngine.Random.Range(MinSpeed, MaxSpeed);
	}
}
