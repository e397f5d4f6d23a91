/*
 * Hides its object at Start when the current quality index lies outside its MinQuality to
 * MaxQuality range.
 */
using UnityEngine;

public class QualityThreshold : MonoBehaviour
{
	public enum Level
	{
		Fastest = 0,
		Fast,
		Simple,
		Good,
		Beautiful,
		Fantastic
	}

	public Level MinQuality = Level.Fast;
	public Level MaxQuality = Level.Fantastic;

	public void Start()
	{
		int levelIndex = QualitySettings.GetQualityLevel();
		
		int minLevel = (int)MinQuality;
		int maxLevel = (int)MaxQuality;
		
		// Both bounds are inclusive: the defaults Fast (1) to Fantastic (5) hide the object only
		// at index 0 or above 5.
		if (levelIndex < minLevel || levelIndex > maxLevel)
			gameObject.SetActive(false);
	}
}
