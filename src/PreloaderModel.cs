/*
 * Loads the start menu scene asynchronously and drives a loading bar's scale each frame from a
 * blend of a time-based curve and the real load progress, never letting the bar move backwards.
 */
using UnityEngine;
using Valtatro.Golf.GUI.Preloader;

public class PreloaderModel : MonoBehaviour, IPreloaderModel
{
	private float progress = 0.0f;
	private AsyncOperation LoadingOperation = null;
	private float loadingBarHalfLife = 4.0f;
	
	public PreloaderViewModel ViewModel { get; set; }
	
	/// <summary>
	/// Relies on PreloaderViewModel.Awake, which runs before Start, having already set ViewModel.
	/// </summary>
	public void Start()
	{
		LoadingOperation = Application.LoadLevelAsync("StartMenu");
		ViewModel.context.LoadingBarScale = Vector2.one;
	}

	public void Update()
	{
		float actualProgress = LoadingOperation != null ? LoadingOperation.progress : 0.0f;
		// A reported 0.5 becomes 0.6, and anything from about 0.83 upward shows as complete.
		actualProgress = Mathf.Min(1.0f, actualProgress * 1.2f);
		
		float timeProgress = 1.0f - Mathf.Pow(0.5f, Time.time / loadingBarHalfLife);
		float overrideValue = LoadingOperation != null ? actualProgress : 0.0f;
		// The real progress weights itself against a half-life curve that reaches 0.5 after 4
		// seconds of Time.time; for example, 0.6 at 4 seconds gives 0.36 + 0.5 × 0.4 = 0.56, and
		// Max stops the value from shrinking.
		progress = Mathf.Max(progress, (actualProgress) * overrideValue + timeProgress * (1 - overrideValue));
		
		// The x scale falls from 1 toward 0 as progress rises.
		ViewModel.context.LoadingBarScale = new Vector2(1 - progress, 1.0f);
	}
}
