/*
 * Checks that settings survive a restart through the save manager and that JSON with missing keys
 * leaves the defaults in place.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : World
{
	[Fact]
	public void SettingsSavedInOneRunAreLoadedInTheNext()
	{
		Make("Managers", typeof(SaveManager), typeof(SettingsManager));
		SettingsManager settings = Singleton<SettingsManager>.Instance;
		settings.Settings.Mute = true;
		settings.Settings.AdsEnabled = false;
		settings.Settings.Quality = 2;
		settings.Save();

		Restart();
		Make("Managers", typeof(SaveManager), typeof(SettingsManager));
		Settings loaded = Singleton<SettingsManager>.Instance.Settings;

		Assert.True(loaded.Mute);
		Assert.False(loaded.AdsEnabled);
		Assert.Equal(2, loaded.Quality);
		// Loading a muted setting also sets the listener volume to zero.
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void MissingKeysKeepTheirDefaults()
	{
		Settings settings = new Settings();
		settings.FromJson("{\"Mute\":true}");

		Assert.True(settings.Mute);
		// Absent keys keep their defaults: ads on and quality -1.
		Assert.True(settings.AdsEnabled);
		Assert.Equal(-1, settings.Quality);
	}
}
