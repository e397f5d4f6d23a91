/*
 * On each F9 press, saves a screenshot under the first numbered file name not already present,
 * counting on from the last number used.
 */
using UnityEngine;
public class TakeScreenshot : MonoBehaviour
{
  private int screenshotCount;

  private void Update()
  {
    if (Input.GetKeyDown("f9"))
    {
      string filename;
      do
      {
        screenshotCount++;
        filename = "screenshot" + screenshotCount + ".png";
      }
      while(System.IO.File.Exists(filename));

      Application.CaptureScreenshot(filename);
    }
  }
}
