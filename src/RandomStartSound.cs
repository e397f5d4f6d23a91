/*
 * Each time its object is enabled, plays one random clip from Sounds with chance Probability,
 * after an optional random delay and with random volume and pitch. Subclasses can override clip
 * picking, acceptance and playback.
 */
using UnityEngine;

public class RandomStartSound : MonoBehaviour
{
	private const int RandomAttempts = 10;

	public AudioClip[] Sounds;
	public float Probability = 1;

	public float MinDelay;
	public float MaxDelay;

	public float MinVolume = 1;
	public float MaxVolume = 1;

	public float MinPitch = 1;
	public float MaxPitch = 1;

	public AudioSource Source;

	public void OnEnable()
	{
		ScheduleRandomSound();
	}

	private void ScheduleRandomSound()
	{
		if (Random.value > Probability)
			return;

		if (MinDelay == 0 && MaxDelay == 0)
		{
			PlayRandomSound();
		}
		else
		{
			float delay = Random.Range(MinDelay, MaxDelay);
			// Invoke finds the method by its name string, so renaming PlayRandomSound breaks only
			// this delayed path, without a compile error.
			Invoke("PlayRandomSound", delay);
		}
	}

	protected virtual void PlayRandomSound()
	{
		AudioSource source = Source ? Source : audio;
		if (!source || !source.gameObject.activeInHierarchy)
			return;

		AudioClip clip = getRandomClip();
		float volume = Random.Range(MinVolume, MaxVolume);

		if (clip)
		{
			source.pitch = Random.Range(MinPitch, MaxPitch);
			source.PlayOneShot(clip, volume);
		}
	}

	protected virtual AudioClip getRandomClip()
	{
		int count = Sounds.Length;
		AudioClip clip = null;

		if (count <= 0)
			return null;

		if (count == 1)
			return Sounds[0];

		// With several clips, tries up to ten random picks for one that isClipAcceptable accepts;
		// if none passes, the last pick is still returned.
		for (int i = 0; i < RandomAttempts; i++)
		{
			clip = Sounds[Random.Range(0, count)];

			if (isClipAcceptable(clip))
				return clip;
		}

		return clip;
	}

	protected virtual bool isClipAcceptable(AudioClip clip)
	{
		return true;
	}
}
