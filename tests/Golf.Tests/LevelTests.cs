/*
 * Plays Level1 through the real input and physics to test shooting, pausing, the time limit,
 * completion scoring, pickups and suits. Shoot drags from the ball's screen position and releases
 * to fire. Engine.Touch puts the ball in contact with named scene objects. Game and Ball look up
 * the current GameManager and ball again on every access, so they still work after a retry loads a
 * new scene.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class LevelTests : World
{
	private GameManager Game { get { return Find<GameManager>(); } }
	private GameObject Ball { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>
	/// Presses the mouse on the ball, drags 260 pixels to the right and releases, stepping 1/30 of
	/// a second after each stage.
	/// </summary>
	private void Shoot()
	{
		Vector3 ball = Camera.main.WorldToScreenPoint(Ball.transform.position);
		Input.SetMouse(ball, true, false);
		Engine.Step(1f / 30);
		Input.SetMouse(ball + new Vector3(260, 0, 0), false, false);
		Engine.Step(1f / 30);
		Input.SetMouse(ball + new Vector3(260, 0, 0), false, true);
		Engine.Step(1f / 30);
	}

	[Fact]
	public void ADragLaunchesTheBallWhichStopsWhenIdle()
	{
		Load("Level1");
		Vector3 start = Ball.transform.position;

		Shoot();
		Engine.Run(0.1f);

		Assert.True(Game.Game.Started);
		Assert.True(Ball.rigidbody.velocity.magnitude > 1);

		Find<HudViewModel>().context.Pause();
		Vector3 velocity = Ball.rigidbody.velocity;
		Vector3 paused = Ball.transform.position;
		Engine.Run(2);

		// While paused, the ball does not move. After Resume it keeps at least 90 percent of its
		// speed.
		Assert.Equal(paused, Ball.transform.position);
		Find<PausedViewModel>().context.Resume();
		Engine.Step(1f / 30);
		Assert.True(Ball.rigidbody.velocity.magnitude > 0.9f * velocity.magnitude);

		Engine.Run(5);

		// Five seconds later the ball has come to rest, more than half a unit from where it
		// started.
		Assert.Equal(Vector3.zero, Ball.rigidbody.velocity);
		Assert.True(Vector3.Distance(start, Ball.transform.position) > 0.5f);
		Assert.Null(GameObject.Find("ShotEffect(Clone)"));

		Find<HudViewModel>().context.Pause();
		Find<PausedViewModel>().context.Retry();
		Engine.Run(0.5f);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Game.Game.Paused);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AShotFromHighAboveThePlanetRunsAlongItsSurface()
	{
		Load("Level1");
		Ball.transform.position = new Vector3(0, 3, 0);
		Engine.Step(1f / 30);

		Shoot();
		Engine.Step(1f / 30);

		Assert.True(Ball.rigidbody.velocity.magnitude > 1);
		Assert.Equal(90f, Vector3.Angle(Ball.rigidbody.velocity, Vector3.up), 0);
	}

	[Fact]
	public void TheClockRunningOutFailsTheLevelAndRetriesIt()
	{
		Load("Level1");
		bool outOfTime = false;
		Game.OutOfTime += (sender, e) => outOfTime = true;
		Game.Game.InitialAllowedTime = TimeSpan.FromMilliseconds(100);
		Game.StartGame();

		// The 100 ms allowance is used up by a real 150 ms sleep instead of engine time.
		Thread.Sleep(150);
		Engine.Step(1f / 30);

		Assert.True(outOfTime);
		Assert.True(Game.Game.Failed);
		Assert.False(Find<HudViewModel>().context.Visible);

		GameManager failed = Game;
		Engine.Run(5.5f);

		// Unity's == treats a destroyed object as null, so this shows the retry replaced the
		// failed GameManager.
		Assert.True(failed == null);
		Assert.False(Game.Game.Failed);
		Assert.Equal("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void ReachingTheLaunchpadAddsTheTimeBonusAndSavesTheBestScore()
	{
		Load("Level1");
		Shoot();
		int secondsLeft = (int)Game.Game.TMinus.TotalSeconds;

		Engine.Touch(Ball, GameObject.Find("Launchpad"));

		Assert.True(Game.Game.Complete);
		PlayerState player = Game.LocalPlayer;
		// The time bonus is the whole seconds left, read just before the touch, multiplied by
		// TMinusBonusPerSecond.
		Assert.Equal(secondsLeft * Game.TMinusBonusPerSecond, player.ScoreComposition[ScoreType.TMinus]);
		Assert.Equal(player.Score, Find<LevelManager>().CurrentLevel.BestScore.Score);

		Engine.Run(6);
		Assert.True(Find<LevelCompleteViewModel>().context.Visible);

		Restart();
		Load("Preloader");
		// After Restart, the best score is read back from saved data, not from the previous run's
		// objects.
		Assert.Equal(player.Score, Find<LevelManager>().GetPlayerLevel("level1").BestScore.Score);
	}

	[Fact]
	public void PickupsAddCrystalsCoinsAndTime()
	{
		Load("Level1");
		Shoot();

		Engine.Touch(Ball, GameObject.Find("Crystal"));
		Engine.Touch(Ball, GameObject.Find("Coins"));
		Engine.Touch(Ball, GameObject.Find("Clock"));
		Engine.Run(0.1f);

		Assert.Equal(1, Game.LocalPlayer.Crystals);
		Assert.Equal(10, Game.LocalPlayer.Coins);
		// The clock pickup adds 5 seconds of bonus time. The crystal object is removed, and the
		// HUD shows 1 active crystal.
		Assert.Equal(TimeSpan.FromSeconds(5), Game.Game.BonusTime);
		Assert.Null(GameObject.Find("Crystal"));
		Assert.Equal(1, Find<HudViewModel>().context.ActiveCrystals);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSuitProtectsAgainstItsHazardOnce()
	{
		Load("Preloader");
		LevelManager levels = Find<LevelManager>();
		levels.UnlockEverything();
		levels.WearSuit("desert");
		Load("Level1");
		PlayerController player = Find<PlayerController>();
		Shoot();

		player.Damage((int)PlayerController.DamageType.Spikes);

		Assert.False(Game.Game.Failed);
		// The desert suit absorbs the first spike hit, leaving 0 lives. The second hit then fails
		// the level.
		Assert.Equal(0, player.Lives);

		player.Damage((int)PlayerController.DamageType.Spikes);

		Assert.True(Game.Game.Failed);
	}
}
