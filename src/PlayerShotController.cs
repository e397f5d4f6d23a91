/*
 * Plays the shot sound whenever enabled, louder for longer aim; an aim length of 0.5 gives the
 * midpoint volume.
 */
using UnityEngine;

public class PlayerShotController : MonoBehaviour {

	public AudioClip ShotSound;
	public float MinShotVolume = 0.1f;
	public float MaxShotVolume = 1;

	private void OnEnable() {
		Vector3 aim = Singleton<PlayerController>.Instance.Aim;
		float impulse = aim.magnitude;
		float volume = Mathf.Lerp(MinShotVolume, MaxShotVolume, impulse);
		audio.PlayOneShot(ShotSound, volume);
	}
}
