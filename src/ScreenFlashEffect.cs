/*
 * Each time the component is enabled, adds a colored flash through OverlayEffectController, but
 * only if the current quality level is within MinQuality..MaxQuality and the duration is nonzero.
 */
using UnityEngine;

public class ScreenFlashEffect : MonoBehaviour
{
	public enum Level
	{
		Fastest,
		Fast,
		Simple,
		Good,
		Beautiful,
		Fantastic
	}
	
	public Color ScreenFlashColor;
	public float ScreenFlashDuration;
	
	public Level MinQuality = Level.Good;
	public Level MaxQuality = Level.Fantastic;
	
	public void OnEnable()
	{
		int level = QualitySettings.GetQualityLevel();
		
		// Levels compare by enum position, so the default Good..Fantastic range accepts quality
		// indices 3 to 5.
		int min = (int)MinQuality;
		int max = (int)MaxQuality;
		
		if ( level < min || level > max )
		{
			return;
		}
		
		ScreenFlash();
	}

	void ScreenFlash()
	{
		if ( ScreenFlashDuration == 0f )
		{
			return;
		}

		Singleton<OverlayEffectController>.Instance.Add( ScreenFlashColor, ScreenFlashDuration );
	}
}
