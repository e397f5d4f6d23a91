/*
 * Sets the roll sound's volume from the player's speed, mutes it on pause and stops it when the
 * level ends. Each frame it also hands its shot effect to the player controller.
 */
using System;
using UnityEngine;

public class PlayerSuitController : MonoBehaviour {

	public GameObject ShotEffect;
	public float MaxRollVolume = 0.25f;
	public float RollSpeedToVolume = 0.1f;

	public void Start() {
		Singleton<GameManager>.Instance.Game.PauseChanged += OnPauseChanged;
		Singleton<GameManager>.Instance.Ended += OnLevelEnded;
	}

	public void Update() {
		if (ShotEffect) {
			Singleton<PlayerController>.Instance.ShotEffect = ShotEffect;
		}
	}

	public void FixedUpdate() {
		float s = Singleton<PlayerController>.Instance.rigidbody.velocity.magnitude;
		// E.g. speed 2 gives volume 0.2; with defaults, any speed of 2.5 or more caps at 0.25.
		audio.volume = Mathf.Min(MaxRollVolume, s * RollSpeedToVolume);
	}

	private void OnPauseChanged(object sender, EventArgs e) {
		if (Singleton<GameManager>.Instance.Game.Paused) {
			audio.volume = 0;
		}
	}

	private void OnLevelEnded(object sender, EventArgs e) {
		audio.Stop();
	}
}
