using System;
using UnityEngine;

/// <summary>
/// Marks an object that PoolManager reuses; Spawned is raised each time it is taken from the pool
/// again.
/// </summary>
public class PoolObject : MonoBehaviour
{
	public event EventHandler Spawned;

	public void DispatchSpawned()
	{
		if (Spawned != null)
		{
			Spawned(this, EventArgs.Empty);
		}
	}
}
