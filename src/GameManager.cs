using System;
using UnityEngine;

/// <summary>
/// Runs one play of a level: the countdown from the level's allowed time, pause, failure and
/// completion when the player reaches the launchpad.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public Transform Launchpad;
	public int TMinusBonusPerSecond = 10;
	public float FailRetryDelay = 3;

	public GameState Game = new GameState();
	public PlayerState LocalPlayer { get; private set; }

	public event EventHandler Started;
	public event EventHandler Ended;
	public event EventHandler Completed;
	public event EventHandler Failed;
	public event EventHandler OutOfTime;

	private int tMinusSeconds;

	void Awake()
	{
		Game.InitialAllowedTime = TimeSpan.FromSeconds(Singleton<LevelManager>.Instance.CurrentLevel.Level.AllowedTime);
	}

	void Update()
	{
		if (!Game.InPlay)
		{
			return;
		}
		// The countdown listeners hear each whole second once.
		int seconds = (int)(Game.TMinus.Ticks / TimeSpan.TicksPerSecond);
		if (seconds != tMinusSeconds)
		{
			tMinusSeconds = seconds;
			Game.TickTMinus();
		}
		if (Game.TMinus.Ticks <= 0)
		{
			Dispatch(OutOfTime);
			Fail();
		}
	}

	void Start()
	{
		Launchpad.GetComponent<TriggerZoneEffect>().Activated += OnLaunchpadActivated;
	}

	private void OnLaunchpadActivated(object sender, EventArgs e)
	{
		if (Game.InPlay)
		{
			Complete();
		}
	}

	public void RegisterPlayer(PlayerState player)
	{
		LocalPlayer = player;
	}

	/// <summary>
	/// The first launch starts the clock.
	/// </summary>
	public void StartGame()
	{
		Game.StartTime = DateTime.Now;
		Game.Started = true;
		Dispatch(Started);
		Singleton<LevelManager>.Instance.StartLevel();
	}

	public void Pause()
	{
		Game.Paused = true;
		Time.timeScale = 0;
	}

	public void Resume()
	{
		Game.Paused = false;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Ends the play as failed and plays the level again after FailRetryDelay seconds.
	/// </summary>
	public void Fail()
	{
		if (Game.Ended)
		{
			return;
		}
		Game.Failed = true;
		Dispatch(Failed);
		Dispatch(Ended);
		Invoke("Retry", FailRetryDelay);
	}

	/// <summary>
	/// Each whole second left on the clock adds TMinusBonusPerSecond to the score before the run is
	/// recorded.
	/// </summary>
	public void Complete()
	{
		if (Game.Ended)
		{
			return;
		}
		Game.Complete = true;
		int secondsLeft = Math.Max(0, (int)(Game.TMinus.Ticks / TimeSpan.TicksPerSecond));
		LocalPlayer.AddToScore(ScoreType.TMinus, secondsLeft * TMinusBonusPerSecond);
		Dispatch(Completed);
		Dispatch(Ended);
		LevelScore score = new LevelScore();
		score.Score = LocalPlayer.Score;
		score.TMinus = secondsLeft;
		score.Crystals = LocalPlayer.Crystals;
		Singleton<LevelManager>.Instance.CompleteLevel(score);
	}

	private void Retry()
	{
		Singleton<LevelManager>.Instance.RetryCurrentLevel();
	}

	private void Dispatch(EventHandler handler)
	{
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}
}
