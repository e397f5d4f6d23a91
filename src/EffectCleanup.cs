/*
 * Removes a spawned effect once any attached audio has stopped and any particles have died,
 * returning it to the pool or destroying it.
 */
using UnityEngine;

public class EffectCleanup : MonoBehaviour
{
	public bool Pooled;

	private ParticleSystem particles;

	private void Start()
	{
		particles = particleSystem;
	}
	
	private void Update()
	{
		if (audio && audio.isPlaying)
			return;

		if (particles && particles.IsAlive())
			return;

		if (Pooled)
			PoolManager.Despawn(gameObject);
		else
			Destroy(gameObject);
	}
}
