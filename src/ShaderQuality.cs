/*
 * Sets the global shader maximum LOD once at Start from the current quality index, using one
 * configurable LOD per level from Fastest through Fantastic.
 */
using UnityEngine;

public class ShaderQuality : MonoBehaviour
{
	public int FastestLOD = 100;
	public int FastLOD = 150;
	public int SimpleLOD = 200;
	public int GoodLOD = 300;
	public int BeautifulLOD = 400;
	public int FantasticLOD = 500;
	
	public void Start()
	{
		int levelIndex = QualitySettings.GetQualityLevel();

		// Indices outside 0 to 5 match no case and leave Shader.globalMaximumLOD unchanged; e.g.
		// index 3 (Good) gives 300 by default.
		switch (levelIndex)
		{
			case (int)QualityThreshold.Level.Fastest:
				Shader.globalMaximumLOD = FastestLOD;
				break;
			case (int)QualityThreshold.Level.Fast:
				Shader.globalMaximumLOD = FastLOD;
				break;
			case (int)QualityThreshold.Level.Simple:
				Shader.globalMaximumLOD = SimpleLOD;
				break;
			case (int)QualityThreshold.Level.Good:
				Shader.globalMaximumLOD = GoodLOD;
				break;
			case (int)QualityThreshold.Level.Beautiful:
				Shader.globalMaximumLOD = BeautifulLOD;
				break;
			case (int)QualityThreshold.Level.Fantastic:
				Shader.globalMaximumLOD = FantasticLOD;
				break;
		}
	}
}
