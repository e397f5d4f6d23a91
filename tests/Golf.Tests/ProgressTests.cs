/*
 * Checks the level manager's saved progress, crystal accounting and galaxy costs, as well as the
 * pool manager's reuse of despawned objects. Persistence is tested by changing state, calling
 * Restart and then loading the preloader again.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : World
{
	private LevelManager Levels { get { return Find<LevelManager>(); } }

	[Fact]
	public void ProgressIsSavedAndLoadedInTheNextRun()
	{
		Load("Preloader");
		// Dunes costs five here: seven crystals credited leave two after unlocking.
		Levels.CreditCrystals(7);
		Assert.True(Levels.UnlockGalaxy("dunes"));
		Levels.WearSuit("desert");
		Levels.SelectLevel("level3");

		Restart();
		Load("Preloader");

		Assert.Equal(2, Levels.Account.Crystals);
		Assert.True(Levels.IsGalaxyUnlocked("dunes"));
		Assert.Equal("desert", Levels.CurrentSuit.Suit.Id);
		// Wearing the desert suit also unlocks its badge, and that survives the restart.
		Assert.True(Levels.GetPlayerBadge("badge-desert").Unlocked);
		Assert.Equal("level3", Levels.CurrentLevel.Level.Id);
	}

	[Fact]
	public void OnlyTheCrystalsAboveTheBestAreAddedToTheAccount()
	{
		Load("Preloader");

		// Only gains over the best count: 3 adds three, 2 adds nothing, and 4 adds one more, for a
		// total of four.
		Levels.CompleteLevel(new LevelScore { Score = 300, Crystals = 3 });
		Levels.CompleteLevel(new LevelScore { Score = 200, Crystals = 2 });
		Levels.CompleteLevel(new LevelScore { Score = 400, Crystals = 4 });

		Assert.Equal(4, Levels.Account.Crystals);
		Assert.Equal(4, Levels.CurrentLevel.Crystals);
		Assert.Equal(400, Levels.CurrentLevel.BestScore.Score);
	}

	[Fact]
	public void AGalaxyNeedsItsCrystalCost()
	{
		Load("Preloader");
		Levels.CreditCrystals(4);

		// Four crystals are one short of the five that dunes needs, and the refused unlock spends
		// nothing.
		Assert.False(Levels.UnlockGalaxy("dunes"));
		Assert.Equal(4, Levels.Account.Crystals);
		Assert.False(Levels.IsGalaxyUnlocked("dunes"));
	}

	[Fact]
	public void TheNextLevelInAnotherGalaxyIsShownInTheGalaxyMenu()
	{
		Load("Preloader");
		Find<SettingsManager>().Settings.AdsEnabled = false;
		Levels.SelectLevel("level2");
		Load("Level2");

		Find<LevelCompleteModel>().LoadNextLevel();
		Engine.Run(3);

		Assert.Equal("StartMenu", Application.loadedLevelName);
		Valtatro.Golf.GUI.Menu.Root menu = Find<MenuViewModel>().context;
		Assert.Equal(menu.LevelMenu, menu.SelectedMenu);
		Assert.True(menu.NextLevelAnimationActive);
		Assert.True(Levels.IsLastLevel() == false);

		// Unlike the menu test, which unlocks dunes first, dunes stays locked here, so the menu
		// ends on the galaxy menu showing it and the current level stays level2.
		Engine.Run(5);

		Assert.False(menu.NextLevelAnimationActive);
		Assert.Equal(menu.GalaxyMenu, menu.SelectedMenu);
		Assert.Equal("dunes", menu.GalaxyMenu.Galaxies.SelectedItem.Id);
		Assert.Equal("level2", Levels.CurrentLevel.Level.Id);
	}

	[Fact]
	public void ADespawnedObjectIsSpawnedAgain()
	{
		GameObject prefab = new GameObject("Effect", typeof(PoolObject));
		prefab.SetActive(false);
		GameObject first = PoolManager.Spawn(prefab);
		int spawned = 0;
		// The handler is attached after the first spawn, so only the respawn is counted.
		first.GetComponent<PoolObject>().Spawned += (sender, e) => spawned++;

		PoolManager.Despawn(first);
		GameObject second = PoolManager.Spawn(prefab);

		Assert.Same(first, second);
		Assert.True(second.activeSelf);
		Assert.Equal(1, spawned);
	}
}
