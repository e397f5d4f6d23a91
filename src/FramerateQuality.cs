/*
 * Sets the application's target frame rate once, at Start, from the quality level active at that
 * moment, using one inspector field per level.
 */
using UnityEngine;

public class FramerateQuality : MonoBehaviour
{
  public int FastestTargetFramerate = 30;
  public int FastTargetFramerate = 60;
  public int SimpleTargetFramerate = 60;
  public int GoodTargetFramerate = 60;
  public int BeautifulTargetFramerate = 60;
  public int FantasticTargetFramerate = 60;

  public void Start() {
    int quality = QualitySettings.GetQualityLevel();
    // The quality index is compared with each Quality.Level value cast to int; an index matching
    // none of the six cases leaves Application.targetFrameRate as it was.
    switch(quality) {
      case (int)Quality.Level.Fastest:
        Application.targetFrameRate = FastestTargetFramerate;
      break;

      case (int)Quality.Level.Fast:
        Application.targetFrameRate = FastTargetFramerate;
      break;

      case (int)Quality.Level.Simple:
        Application.targetFrameRate = SimpleTargetFramerate;
      break;

      case (int)Quality.Level.Good:
        Application.targetFrameRate = GoodTargetFramerate;
      break;

      case (int)Quality.Level.Beautiful:
        Application.targetFrameRate = BeautifulTargetFramerate;
      break;

      case (int)Quality.Level.Fantastic:
        Application.targetFrameRate = FantasticTargetFramerate;
      break;
    }
  }
}
