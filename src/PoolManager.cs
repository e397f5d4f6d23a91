using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses despawned copies of a prefab instead of creating new ones.
/// </summary>
public static class PoolManager
{
	private static readonly Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();
	private static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();

	public static GameObject Spawn(GameObject prefab)
	{
		Stack<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool))
		{
			while (pool.Count > 0)
			{
				GameObject reused = pool.Pop();
				// Copies destroyed with their scene are skipped.
				if (reused != null)
				{
					reused.SetActive(true);
					PoolObject poolObject = reused.GetComponent<PoolObject>();
					if (poolObject != null)
					{
						poolObject.DispatchSpawned();
					}
					return reused;
				}
			}
		}
		GameObject instance = (GameObject)Object.Instantiate(prefab);
		instance.SetActive(true);
		prefabs[instance] = prefab;
		return instance;
	}

	/// <summary>
	/// Deactivates the object and keeps it for its prefab's next Spawn; an object that came from no
	/// pool is destroyed.
	/// </summary>
	public static void Despawn(GameObject instance)
	{
		GameObject prefab;
		if (!prefabs.TryGetValue(instance, out prefab))
		{
			Object.Destroy(instance);
			return;
		}
		instance.SetActive(false);
		if (!pools.ContainsKey(prefab))
		{
			pools[prefab] = new Stack<GameObject>();
		}
		pools[prefab].Push(instance);
	}
}
