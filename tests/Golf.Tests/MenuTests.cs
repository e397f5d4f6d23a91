/*
 * Drives the start menu through its view-model root, which each test reaches by looking up the
 * menu view model after the preloader scene is loaded. Tests call menu commands, run the engine
 * for set spans so transitions and scene loads can finish, and then check which menu is selected,
 * what is visible, and what the level and settings managers hold. Timing matters: an assertion
 * made before a run sees a transition still in progress, and one made after sees it finished.
 */
using UnityEngine;
using Valtatro.Golf.GUI.Menu;
using Xunit;

public class MenuTests : World
{
	/// <summary>
	/// Looked up again on every access, so it follows the menu that exists after any scene load.
	/// </summary>
	private Root Menu { get { return Find<MenuViewModel>().context; } }

	private void StartMenu()
	{
		// The preloader is expected to move on to the start menu by itself within half a second.
		Load("Preloader");
		Engine.Run(0.5f);
		Assert.Equal("StartMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MenusSwitchAfterTheirTransition()
	{
		StartMenu();
		Assert.Equal(Menu.MainMenu, Menu.SelectedMenu);
		Assert.True(Menu.MainMenu.Visible);

		Menu.MainMenu.Play();
		Engine.Run(0.5f);

		// Half a second after Play the main menu is still transitioning off, so the switch to the
		// galaxy menu has not happened yet.
		Assert.True(Menu.TransitionActive);
		Assert.True(Menu.MainMenu.TransitionOff);

		Engine.Run(2);

		Assert.False(Menu.TransitionActive);
		Assert.True(Menu.GalaxyMenu.Visible);
		Assert.False(Menu.MainMenu.Visible);
		Assert.True(Menu.GalaxyMenu.TransitionComplete);

		// Back runs the reverse transition, and 2.5 seconds later the main menu is selected and
		// shown again.
		Menu.GalaxyMenu.Back();
		Engine.Run(2.5f);

		Assert.Equal(Menu.MainMenu, Menu.SelectedMenu);
		Assert.True(Menu.MainMenu.Visible);
	}

	[Fact]
	public void AGalaxyIsUnlockedWithTheAccountsCrystals()
	{
		StartMenu();
		// One crystal alone is below the dunes cost, so the first Unlock below leaves the galaxy
		// locked and CanUnlock false.
		Menu.SettingsMenu.CreditCrystal();
		Menu.MainMenu.Play();
		Engine.Run(2.5f);
		Menu.GalaxyMenu.Galaxies.SelectItem(1);
		var dunes = Menu.GalaxyMenu.Galaxies.SelectedItem;

		Menu.GalaxyMenu.Unlock();

		Assert.True(dunes.Locked);
		Assert.False(dunes.CanUnlock);

		// Four more make five crystals, enough for dunes; UpdateGalaxiesCanUnlock is called so the
		// selected galaxy's CanUnlock is worked out again from the new total.
		Find<LevelManager>().CreditCrystals(4);
		Menu.GalaxyMenu.UpdateGalaxiesCanUnlock();
		Assert.True(dunes.CanUnlock);

		Menu.GalaxyMenu.Unlock();

		Assert.False(dunes.Locked);
		Assert.True(Menu.GalaxyMenu.Unlocked.Visible);
		// Unlocking spends all five crystals and also unlocks suit item 1.
		Assert.Equal(0, Menu.Crystals);
		Assert.False(Menu.SuitMenu.Suits.GetItem(1).Locked);

		Menu.GalaxyMenu.Unlocked.Next();
		Engine.Run(1.5f);

		Assert.Equal(Menu.LevelMenu, Menu.SelectedMenu);
		Assert.Equal("Sand Trap", Menu.LevelMenu.Levels.GetItem(0).Name);

		Find<SettingsManager>().Settings.AdsEnabled = false;
		// Finishing level2 leads to level3, the first level of the newly unlocked dunes galaxy, so
		// after the next-level animation the galaxy menu has dunes selected.
		Find<LevelManager>().SelectLevel("level2");
		Load("Level2");
		Find<LevelCompleteModel>().LoadNextLevel();
		Engine.Run(8);

		Assert.False(Menu.NextLevelAnimationActive);
		Assert.Equal("dunes", Menu.GalaxyMenu.Galaxies.SelectedItem.Id);
		Assert.Equal("level3", Find<LevelManager>().CurrentLevel.Level.Id);

		Menu.GalaxyMenu.Play();
		Engine.Run(1.5f);

		Assert.Equal("Sand Trap", Menu.LevelMenu.Levels.SelectedItem.Name);
	}

	[Fact]
	public void PlayingALevelShowsTheLoadingMenuAndLoadsItsScene()
	{
		StartMenu();
		Menu.MainMenu.Play();
		Engine.Run(2.5f);
		Menu.GalaxyMenu.Play();
		Engine.Run(1.5f);
		Menu.LevelMenu.Levels.GetItem(1).Select();

		Menu.LevelMenu.Play();
		// A single step is enough for the loading menu to be selected; the scene itself loads
		// later.
		Engine.Step(0.03f);

		Assert.Equal(Menu.LoadingMenu, Menu.SelectedMenu);

		Engine.Run(1);
		Assert.True(Menu.LoadingMenu.Visible);
		// The bar's scale is sampled half a second apart to show it moves while loading.
		Vector2 bar = Menu.LoadingBarScale;
		Engine.Run(0.5f);
		Assert.NotEqual(bar, Menu.LoadingBarScale);

		Engine.Run(1);

		// Level item 1 is level2, which is loaded about 2.5 seconds after Play.
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal("level2", Find<LevelManager>().CurrentLevel.Level.Id);
	}

	[Fact]
	public void TheSuitMenuFromALevelWearsTheSuitAndReturnsToTheGame()
	{
		Load("Preloader");
		Find<LevelManager>().UnlockEverything();
		Load("Level1");

		Find<HudViewModel>().context.SuitMenu();
		Engine.Run(2.5f);

		Assert.Equal("StartMenu", Application.loadedLevelName);
		Assert.Equal(Menu.SuitMenu, Menu.SelectedMenu);
		// Opened from the HUD, the suit menu is flagged to return to the game after a suit is
		// worn.
		Assert.True(Menu.SuitMenu.ReturnToGame);

		Menu.SuitMenu.Suits.SelectItem(2);
		Menu.SuitMenu.Wear();
		Engine.Run(5);

		// Suit item 2 is the water suit; wearing it sends the player back to Level1.
		Assert.Equal("water", Find<LevelManager>().CurrentSuit.Suit.Id);
		Assert.Equal("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void ALockedSuitIsNotWorn()
	{
		StartMenu();
		// Refreshes the suit list before selecting suit item 1, which is still locked at this
		// point.
		Menu.SuitMenu.UpdateSuits();
		Menu.SuitMenu.Suits.SelectItem(1);

		Menu.SuitMenu.Wear();

		Assert.Equal("default", Find<LevelManager>().CurrentSuit.Suit.Id);
		Assert.True(Menu.SuitMenu.Suits.GetItem(0).Wearing);
	}

	[Fact]
	public void SettingsCommandsReachTheGame()
	{
		StartMenu();
		SettingsMenu settings = Menu.SettingsMenu;

		settings.ToggleAdsEnabled();
		Assert.False(Find<SettingsManager>().Settings.AdsEnabled);
		// Turning ads off also hides the main menu's remove-ads button.
		Assert.False(Menu.MainMenu.RemoveAdsVisible);

		settings.CreditCrystal();
		settings.CreditCrystal();
		Assert.Equal(2, Menu.Crystals);

		settings.UnlockEverything();
		Assert.False(Menu.SuitMenu.Suits.GetItem(4).Locked);
		Assert.False(Menu.GalaxyMenu.Galaxies.GetItem(4).Locked);

		FlurryAndroid.Logged.Clear();
		settings.TriggerCheckpoints();
		Assert.Contains("QuestionCheckpoint", FlurryAndroid.Logged);

		// Deleting saved data clears the crystals and locks galaxy item 1 again.
		settings.DeleteSaved();
		Assert.Equal(0, Menu.Crystals);
		Assert.True(Menu.GalaxyMenu.Galaxies.GetItem(1).Locked);

		bool complete = false;
		Find<AdvertisingManager>().InterstitialComplete += (sender, e) => complete = true;
		settings.ShowAd();
		// The handler has run by the time ShowAd returns, since the flag is checked right after
		// the call.
		Assert.True(complete);
	}

	[Fact]
	public void PlayDuringATransitionWaitsForItsEnd()
	{
		StartMenu();
		Menu.MainMenu.Play();
		Engine.Run(2.5f);
		Menu.GalaxyMenu.Play();
		Engine.Step(0.03f);
		// One step after GalaxyMenu.Play the level menu is still transitioning in.
		Assert.False(Menu.LevelMenu.TransitionComplete);

		// Both Play calls land during the transition; the level menu stays selected for the next
		// step, and Level1 is loaded once the transition ends.
		Menu.LevelMenu.Play();
		Menu.LevelMenu.Play();
		Engine.Step(0.03f);
		Assert.Equal(Menu.LevelMenu, Menu.SelectedMenu);

		Engine.Run(4);

		Assert.Equal("Level1", Application.loadedLevelName);
	}
}
