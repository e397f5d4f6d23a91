/*
 * Drives a randomly varying idle animation with occasional one-shot sounds. UpdateAnimation runs
 * from Start and reschedules itself every 0.25 to 1.5 seconds through Invoke. Each run writes a
 * random 0–1 value to the animator's "RandomIdle" float and picks a sound by threshold.
 * ScheduleSound stores that pick in the shared clip field and plays it either at once or after a
 * random delay. PlaySound reads clip only when it fires, so a newer pick replaces one that is
 * still pending.
 */
using UnityEngine;

public class GopherController : MonoBehaviour
{
    private Animator animator;
    public AudioClip[] Sounds;
    public float[] SoundThresholds;
    public float MinDelay;
    public float MaxDelay;
    public AudioSource Source;
    private AudioClip clip;
    public float SoundProbability = 1;
    public float MinVolume = 1;
    public float MaxVolume = 1;
    public float MinPitch = 1;
    public float MaxPitch = 1;

    void Awake()
    {
        animator = gameObject.GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        UpdateAnimation();
    }

    void UpdateAnimation()
    {
        float newIdle = Random.Range(0f, 1f);
        if (animator)
        {
            animator.SetFloat("RandomIdle", newIdle);
        }

        float delay = Random.Range(0.25f, 1.5f);
        Invoke("UpdateAnimation", delay);

        int count = Sounds.Length;
        // Scans from the last index, so the highest index whose threshold is not above newIdle
        // wins. With thresholds {0, 0.5, 0.8} and newIdle 0.6, index 1 plays. SoundThresholds
        // needs at least as many entries as Sounds.
        for (int i = count - 1; i >= 0; i--)
        {
            if (newIdle >= SoundThresholds[i])
            {
                ScheduleSound(Sounds[i]);
                break;
            }
        }
    }

    void ScheduleSound(AudioClip sound)
    {
        // Random.value lies in 0–1, so the default of 1 always passes and 0.3 passes on about 30%
        // of calls.
        if (Random.value > SoundProbability)
        {
            return;
        }

        clip = sound;
        if (MinDelay == 0 && MaxDelay == 0)
        {
            PlaySound();
        }
        else
        {
            float delay = Random.Range(MinDelay, MaxDelay);
            Invoke("PlaySound", delay);
        }
    }

    void PlaySound()
    {
        if (!PlayerSpeech.CanSpeak())
        {
            return;
        }

        AudioSource chosenSource = Source ? Source : audio;
        if (!chosenSource || !chosenSource.gameObject.activeInHierarchy)
        {
            return;
        }

        float volume = Random.Range(MinVolume, MaxVolume);
        if (clip)
        {
            chosenSource.pitch = Random.Range(MinPitch, MaxPitch);
            chosenSource.PlayOneShot(clip, volume);
            PlayerSpeech.UpdateTimeout();
        }
    }
}
