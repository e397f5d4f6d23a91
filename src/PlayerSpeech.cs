/*
 * Plays random speech through the player controller's audio source. One static timeout is shared
 * by all instances and by the controller's own speech, blocking further lines for 0.7 seconds
 * after each.
 */
using UnityEngine;

public class PlayerSpeech : RandomStartSound {

	private const float SpeechTimeout = 0.7f;
	private static float NextSpeechTime = 0;
	private static AudioClip lastSpeechClip;
	public bool IgnoreSpeechTimeout;

	public void Start() {
		Source = Singleton<PlayerController>.Instance.audio;
	}

	public static bool CanSpeak() {
		return Time.time >= NextSpeechTime;
	}

	public static void UpdateTimeout() {
		NextSpeechTime = Time.time + SpeechTimeout;
	}

	protected override void PlayRandomSound() {
		if (!IgnoreSpeechTimeout && !CanSpeak()) {
			return;
		}
		base.PlayRandomSound();
		UpdateTimeout();
	}

	protected override AudioClip getRandomClip() {
		lastSpeechClip = base.getRandomClip();
		return lastSpeechClip;
	}

	/// <summary>
	/// Rejects a clip equal to the last one picked by any instance.
	/// </summary>
	protected override bool isClipAcceptable(AudioClip clip) {
		return clip != lastSpeechClip;
	}
}
