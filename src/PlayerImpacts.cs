/*
 * Plays a random impact clip when a collision is hard enough. Volume is scaled by force, and a
 * cooldown separates sounds.
 */
using UnityEngine;

public class PlayerImpacts : MonoBehaviour {

	public GameObject PlayerModel;
	public AudioClip[] Sounds;
	public float MinCollisionForce = 1;
	public float MaxCollisionForce = 20;
	public float MinVolume = 0.5f;
	public float MaxVolume = 1;
	public float MinPitch = 1;
	public float MaxPitch = 1;
	public float Timeout = 0.5f;

	private float nextImpactSoundTime;

	public void OnCollisionEnter(Collision collision) {
		if (Time.time < nextImpactSoundTime) {
			return;
		}
		float forceTotal = collision.impactForceSum.magnitude;
		// Maps force onto 0 to 1; with defaults 1 and 20, a force of 10.5 gives 0.5, and anything
		// at or below 1 stays silent.
		float force = (forceTotal - MinCollisionForce) / (MaxCollisionForce - MinCollisionForce);
		float impulse = Mathf.Clamp(force, 0, 1);
		if (impulse <= 0) {
			// wall impacts
			return;
		}
		int index = UnityEngine.Random.Range(0, Sounds.Length);
		AudioClip clip = Sounds[index];
		float volume = UnityEngine.Random.Range(MinVolume, MaxVolume) * impulse;
		if (audio && audio.enabled && clip && gameObject.activeSelf) {
			audio.pitch = UnityEngine.Random.Range(MinPitch, MaxPitch);
			audio.PlayOneShot(clip, volume);
			// The cooldown starts only when a clip actually plays.
			nextImpactSoundTime = Time.time + Timeout;
		}
	}
}
