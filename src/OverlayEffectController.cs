using UnityEngine;

/// <summary>
/// A full-screen colour over the game that fades out over each flash's duration.
/// </summary>
public class OverlayEffectController : Singleton<OverlayEffectController>
{
	public Color Color = Color.clear;

	private Color flashColor;
	private float flashStart;
	private float flashDuration;

	public void Add(Color color, float duration)
	{
		flashColor = color;
		flashStart = Time.time;
		flashDuration = duration;
		Color = color;
	}

	void Update()
	{
		if (flashDuration <= 0)
		{
			return;
		}
		float fade = Mathf.Clamp01((Time.time - flashStart) / flashDuration);
		Color = Color.Lerp(flashColor, Color.clear, fade);
		if (fade >= 1)
		{
			flashDuration = 0;
		}
	}
}
