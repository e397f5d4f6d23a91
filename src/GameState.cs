/*
 * Holds the flags and timing of a play session. PlayTime is wall-clock time since StartTime minus
 * paused time, and TMinus is the allowed time plus bonus minus PlayTime. Pausing records when the
 * pause began, and unpausing adds the elapsed span to PausedTime. Setting BonusTime raises
 * TMinusChanged, but the countdown's passing is announced only when TickTMinus is called.
 */
using UnityEngine;
using System;

public class GameState : UnityEngine.Object
{
    public bool InPlay
    {
        get { return Started && !Paused && !Failed && !Complete; }
    }

    public bool Ended
    {
        get { return Complete || Failed; }
    }

    public event EventHandler PauseChanged;
    public event EventHandler TMinusChanged;

    public bool Started;
    public bool Failed;
    public bool Complete;

    public TimeSpan PausedTime { get; private set; }

    public DateTime StartTime;
    public TimeSpan InitialAllowedTime;
    private TimeSpan _bonusTime;
    private DateTime pauseStart;

    public TimeSpan TMinus
    {
        // For example, starting 60 s ago with 5 s paused gives a PlayTime of 55 s. With 120 s
        // allowed and 10 s bonus, TMinus is then 75 s, and it goes negative once time runs out.
        get { return InitialAllowedTime + BonusTime - PlayTime; }
    }

    public TimeSpan PlayTime
    {
        get
        {
            // A default StartTime means play has not begun, so no time has passed.
            if (StartTime.Ticks == 0)
            {
                return new TimeSpan(0);
            }

            return DateTime.Now - StartTime - PausedTime;
        }
    }

    public TimeSpan BonusTime
    {
        get { return _bonusTime; }
        set
        {
            _bonusTime = value;
            TickTMinus();
        }
    }

    private bool _paused;

    public bool Paused
    {
        get { return _paused; }
        set
        {
            // Setting the same value again raises no event and leaves the pause timing alone.
            if (_paused == value)
            {
                // No change
                return;
            }

            // Update state
            _paused = value;

            if (PauseChanged != null)
            {
                PauseChanged(this, EventArgs.Empty);
            }

            // Pause changes before Started are announced but not timed.
            if (!Started)
            {
                return;
            }
            
            if (value)
            {
                // Keep track of time spent paused.
                pauseStart = DateTime.Now;
            }
            else
            {
                // A 5 second pause adds 5 seconds here, so PlayTime and TMinus do not advance
                // during a pause.
                PausedTime += DateTime.Now - pauseStart;
            }
        }
    }

    public void TickTMinus()
    {
        if (TMinusChanged == null)
        {
            return;
        }

        TMinusChanged(this, EventArgs.Empty);
    }
}
