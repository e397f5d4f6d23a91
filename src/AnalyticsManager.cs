/*
 * Wraps a FlurrySession for the app. Awake initializes and starts the session, pause and quit
 * events pause, resume or end it, and LogEvent forwards CustomEvents to it. Every other method
 * uses the field Awake sets, so Awake must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : Singleton<AnalyticsManager> {
    private FlurrySession flurrySession;
    
    void Awake()
    {
        FlurrySession.Init();
        flurrySession = FlurrySession.Instance;
        flurrySession.StartSession();
        StartTestFlight();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus) 
            flurrySession.PauseSession();
        else 
            flurrySession.ResumeSession();
    }
    
    void OnApplicationQuit()
    {
        flurrySession.EndSession();
    }

    public void LogEvent(CustomEvent customEvent, bool IsTimed = false)
    {
        // Checkpoint events go to LogCheckpoint and are still logged as normal events below.
        if(customEvent.IsCheckpoint) {
            LogCheckpoint(customEvent.Name);
        }

        Dictionary<string,string> parameters = customEvent.Parameters;

        // The overload with parameters is used only when the dictionary has entries.
        if(parameters.Count > 0)
            flurrySession.LogEvent(customEvent.Name, parameters, IsTimed);
        else 
            flurrySession.LogEvent(customEvent.Name, IsTimed);
    }

    public void EndTimedEvent(CustomEvent customEvent)
    {
        flurrySession.EndTimedEvent(customEvent);
    }

    public void LogCheckpoint(string checkpointName)
    {
    }

    void StartTestFlight()
    {
    }
}
