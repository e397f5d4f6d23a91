using UnityEngine;

/// <summary>
/// What this run of the game remembers between scenes: when an ad was last served and which menu
/// the start menu opens.
/// </summary>
public class PlaySession : Singleton<PlaySession>
{
	public float InterstitialServedTime;
	public bool NextLevel;
	public bool LevelMenu;
	public bool ReturnToGame;

	public static void Init()
	{
		// An instance already in the scene is kept, so only one exists.
		if (instance == null)
		{
			instance = (PlaySession)FindObjectOfType(typeof(PlaySession));
		}
		if (instance == null)
		{
			GameObject go = new GameObject("PlaySession");
			instance = go.AddComponent<PlaySession>();
			DontDestroyOnLoad(go);
		}
	}
}
