using UnityEngine;
using System;

/// <summary>
/// Controls when fireworks are created. Nothing much to see here.
/// 
/// Periodically invokes LaunchFireworks to spawn some new fireworks using
/// the effect defined by "FireworksEffect".
/// </summary>
public class FireworksController : MonoBehaviour
{
	public GameObject FireworksEffect;	// Fireworks effect prefab

	public float MinPeriod = 2f;		// Min time in seconds between rounds of fireworks
	public float MaxPeriod = 4f;		// Max time in seconds between rounds of fireworks

	public int MinSpawn = 1;			// Min num of fireworks to spawn in one round
	public int MaxSpawn = 2;			// Max num of fireworks to spawn in one round

    /// <summary>
    /// Initialize the Fireworks...
    /// </summary>
	void Start()
	{
		ScheduleFireworks();
	}

	private void ScheduleFireworks()
	{
		float interval = UnityEngine.Random.Range(MinPeriod, MaxPeriod);
		// Each launch reschedules itself, so the Invoke chain runs until the component is disabled
		// or destroyed.
		Invoke("LaunchFireworks", interval);
	}

    /// <summary>
    /// Set off the pretty sparkly things in the sky...
    /// </summary>
	private void LaunchFireworks()
	{
		// spawn some fun
		int numFireworks = UnityEngine.Random.Range(MinSpawn, MaxSpawn + 1);
		for (int i = 0; i < numFireworks; i++)
		{
			PoolManager.Spawn(FireworksEffect);
		}

		ScheduleFireworks();
	}
}
