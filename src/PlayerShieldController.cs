/*
 * Shows the shielded suit material until the player runs out of lives or the game ends. It then
 * switches to the unshielded material and disables its own object.
 */
using System;
using UnityEngine;

public class PlayerShieldController : MonoBehaviour {

	public Renderer SuitRenderer;
	public GameObject DeactivationEffect;
	public Material ShieldedMaterial;
	public Material UnshieldedMaterial;
	private bool deactivated;

	public void Start() {
		SuitRenderer.sharedMaterial = ShieldedMaterial;
		Singleton<GameManager>.Instance.Ended += OnGameEnded;
	}

	public void Update() {
		if (deactivated) {
			return;
		}

		// Checked each frame; on the first frame with no lives left, the deactivation effect
		// spawns once on the player.
		if (Singleton<PlayerController>.Instance.Lives <= 0) {
			GameObject effect = PoolManager.Spawn(DeactivationEffect);
			Transform playerT = Singleton<PlayerController>.Instance.transform;
			effect.transform.parent = playerT;
			effect.transform.position = playerT.position;
			SuitRenderer.sharedMaterial = UnshieldedMaterial;
			deactivated = true;
			gameObject.SetActive(false);
		}
	}

	private void OnGameEnded(object sender, EventArgs e) {
		SuitRenderer.sharedMaterial = UnshieldedMaterial;
		deactivated = true;
		gameObject.SetActive(false);
	}
}
