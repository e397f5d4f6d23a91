/*
 * Tests the level complete screen after a scripted run of Level1. Before the run, a best score
 * with one crystal is recorded and ads are disabled. The crystal total counts up from the old
 * value. Retry, Menu and LoadNextLevel are then checked by the scene or menu each one leads to.
 */
using UnityEngine;
using Valtatro.Golf.GUI.LevelComplete;
using Xunit;

public class LevelCompleteTests : World
{
	private Root Screen { get { return Find<LevelCompleteViewModel>().context; } }

	private void Complete()
	{
		Load("Preloader");
		Find<SettingsManager>().Settings.AdsEnabled = false;
		// Records a previous result with 1 crystal, so the run below, with 2 crystals, is a new
		// high score and the crystal total has something to count up from.
		Find<LevelManager>().CompleteLevel(new LevelScore { Score = 100, TMinus = 40, Crystals = 1 });
		Load("Level1");
		GameManager game = Find<GameManager>();
		game.StartGame();
		game.LocalPlayer.PickupCrystal();
		game.LocalPlayer.PickupCrystal();
		game.Complete();
		// 5.5 seconds gives the level complete screen time to show.
		Engine.Run(5.5f);
	}

	[Fact]
	public void TheScreenShowsTheRunAndTheCrystalTotal()
	{
		Complete();
		PlayerState player = Find<GameManager>().LocalPlayer;

		Assert.True(Screen.Visible);
		Assert.Equal("first hop", Screen.LevelName);
		Assert.Equal(player.ScoreComposition[ScoreType.TMinus], Screen.TMinusScore);
		// Screen.Score excludes the time bonus, which is shown on its own as TMinusScore.
		Assert.Equal(player.Score - Screen.TMinusScore, Screen.Score);
		Assert.True(Screen.IsNewHighscore);
		Assert.Equal(1, Screen.OldCrystals);
		Assert.Equal(2, Screen.Crystals);
		Assert.Equal(1, Screen.TotalCrystals);
		Assert.Equal(1, Screen.CrystalList.GetItem(0).State);

		Engine.Run(1);

		// A second later the total has risen to 2 and the crystal sound has played.
		Assert.Equal(2, Screen.TotalCrystals);
		Assert.Equal("crystal", GameObject.Find("NGUI Sound").audio.LastPlayed.name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RetryPlaysTheLevelAgain()
	{
		Complete();

		Screen.Retry();
		Engine.Run(2.5f);

		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.False(Find<GameManager>().Game.Complete);
	}

	[Fact]
	public void MenuGoesToTheLevelMenu()
	{
		Complete();

		Screen.Menu();
		Engine.Run(2.5f);

		Valtatro.Golf.GUI.Menu.Root menu = Find<MenuViewModel>().context;
		Assert.Equal(menu.LevelMenu, menu.SelectedMenu);
	}

	[Fact]
	public void NextLevelInTheSameGalaxyLoadsIt()
	{
		Complete();

		Screen.LoadNextLevel();
		Engine.Run(2.5f);

		Assert.Equal("Level2", Application.loadedLevelName);
		// Loading the next level clears NextLevel on the play session.
		Assert.False(Find<PlaySession>().NextLevel);
	}
}
