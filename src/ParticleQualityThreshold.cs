/*
 * Turns off this object's particle system at Start when the current quality index lies outside the
 * inclusive range MinQuality to MaxQuality.
 */
using UnityEngine;

public class ParticleQualityThreshold : MonoBehaviour
{
	public Level MinQuality = Level.Fast;
	public Level MaxQuality = Level.Fantastic;
	
	/// <summary>
	/// Values run from 0 to 5 so they compare directly with QualitySettings indices.
	/// </summary>
	public enum Level {
		Fastest = 0,
		Fast,
		Simple,
		Good,
		Beautiful,
		Fantastic,
	}
	
  public void Start()
  {
    int quality = QualitySettings.GetQualityLevel();
    int minQuality = (int)MinQuality;
    int maxQuality = (int)MaxQuality;

    if (quality < minQuality || quality > maxQuality)
    {
      particleSystem.emissionRate = 0f;
      particleSystem.renderer.enabled = false;
      particleSystem.Stop();
    }
  }
}
