/*
 * Runs the in-app purchase, restore and analytics flows after the preloader, stepping once so that
 * store results can arrive.
 */
using UnityEngine;
using Xunit;

public class ServicesTests : World
{
	[Fact]
	public void RemoveAdsIsRefusedByTheUnpaidStoreAndGrantedWhenPaid()
	{
		Load("Preloader");
		IabManager iab = Find<IabManager>();
		string error = null;
		iab.RemoveAds().Error += message => error = message;
		Assert.Null(error);
		Engine.Step(0.03f);
		// The error arrives only after a step, not during RemoveAds, and ads stay on.
		Assert.NotNull(error);
		Assert.True(Find<SettingsManager>().Settings.AdsEnabled);

		// Marking the product as owned makes the next request succeed and turns ads off, and that
		// choice survives a restart.
		Store.SetOwnedForTest(IabManager.RemoveAdsProductId);
		bool paid = false;
		iab.RemoveAds().Success += message => paid = true;
		Engine.Step(0.03f);

		Assert.True(paid);
		Assert.False(Find<SettingsManager>().Settings.AdsEnabled);
		Restart();
		Load("Preloader");
		Assert.False(Find<SettingsManager>().Settings.AdsEnabled);
	}

	[Fact]
	public void ARestoreThatFindsNothingShowsItsError()
	{
		Load("Preloader");
		Valtatro.Golf.GUI.Menu.MainMenu menu = Find<MenuViewModel>().context.MainMenu;

		menu.RestorePurchases();
		Assert.True(menu.RestorePurchasesLoading);
		Engine.Step(0.03f);

		Assert.False(menu.RestorePurchasesLoading);
		// An empty restore clears the loading flag and shows a dialog with a single OK button,
		// leaving ads on.
		Assert.Equal(new[] { "OK" }, EtceteraAndroid.Buttons);
		Assert.True(Find<SettingsManager>().Settings.AdsEnabled);
	}

	[Fact]
	public void AnalyticsEventsCarryTheirParameters()
	{
		Load("Preloader");
		FlurryAndroid.Logged.Clear();

		Find<AnalyticsManager>().LogEvent(new InterstitialServedEvent { Duration = 1.5f, Tapped = true, Provider = AdvertisingProvider.AdMob });
		Find<AnalyticsManager>().LogEvent(new CustomEvent("Plain"), true);
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);

		// Parameters are logged as Name=value pairs, the timed flag appends (timed), and pausing
		// then resuming logs session end followed by session start.
		Assert.Equal(new[] { "InterstitialServed Duration=1.5, Tapped=True, Provider=AdMob", "Plain (timed)", "session end", "session start" }, FlurryAndroid.Logged);
	}
}
