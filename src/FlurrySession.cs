using System.Collections.Generic;

/// <summary>
/// The analytics session over the Flurry plugin: one instance, started with the game, paused and
/// resumed with the application.
/// </summary>
public class FlurrySession
{
	public const string ApiKey = "FLURRY_API_KEY";

	public static FlurrySession Instance { get; private set; }

	public static void Init()
	{
		if (Instance == null)
		{
			Instance = new FlurrySession();
		}
	}

	public void StartSession()
	{
		FlurryAndroid.onStartSession(ApiKey);
	}

	public void PauseSession()
	{
		FlurryAndroid.onEndSession();
	}

	public void ResumeSession()
	{
		FlurryAndroid.onStartSession(ApiKey);
	}

	public void EndSession()
	{
		FlurryAndroid.onEndSession();
	}

	public void LogEvent(string eventName, bool isTimed)
	{
		FlurryAndroid.logEvent(eventName, isTimed);
	}

	public void LogEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}

	public void EndTimedEvent(CustomEvent customEvent)
	{
		FlurryAndroid.endTimedEvent(customEvent.Name);
	}
}
