/*
 * Spawns a pooled effect at the player's position whenever an object tagged Player hits this one.
 */
using UnityEngine;

public class PlayerCollisionEffect : MonoBehaviour {

	public GameObject Effect;

	public void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.tag != "Player") {
			return;
		}
		GameObject effectInstance = PoolManager.Spawn(Effect);
		effectInstance.transform.position = collision.transform.position;
	}
}
