/*
 * Tests the download and caching of the remote config, and how AdvertisingManager decides whether
 * to fetch and show interstitials. Ads starts a local server with a JSON config, loads the
 * preloader and hooks the two interstitial events. InterstitialPreshow sets preshow and
 * InterstitialComplete sets complete, so a shown ad sets both flags while a suppressed one sets
 * only complete. FlurryAndroid.Logged and the Fill flags on the provider classes let tests read
 * analytics lines and make a provider return no ad.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class AdvertisingTests : World
{
	/// <summary>
	/// AdMob is the only provider with a weight. The other keys set the minimum ad level index, the
	/// levels per ad and the minimum interval, and tests edit them by string replacement.
	/// </summary>
	private const string AdMobOnly = "{\"advertising\":{\"AdMobWeighting\":1,\"InterstitialMinAdLevelIndex\":1,\"InterstitialLevelsPerAd\":1,\"InterstitialMinInterval\":60}}";

	private bool preshow;
	/// <summary>
	/// Set both after a shown ad and when an ad is suppressed, so waits on it end in either case.
	/// </summary>
	private bool complete;

	private AdvertisingManager Ads(string config)
	{
		StartServer(config);
		Load("Preloader");
		AdvertisingManager ads = Find<AdvertisingManager>();
		ads.InterstitialPreshow += (sender, e) => preshow = true;
		ads.InterstitialComplete += (sender, e) => complete = true;
		return ads;
	}

	private Level Level(string id)
	{
		return Find<LevelManager>().GetPlayerLevel(id).Level;
	}

	private static bool Fetched(AdvertisingManager ads)
	{
		// Reads the private InterstitialFetched field by reflection. If no such field exists,
		// GetField returns null and the call throws a NullReferenceException.
		return (bool)typeof(AdvertisingManager).GetField("InterstitialFetched", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);
	}

	/// <summary>Fetches for the level and waits until an ad is fetched or the fetch is suppressed.</summary>
	private void Fetch(AdvertisingManager ads, Level level)
	{
		ads.FetchInterstitial(level);
		// A suppressed fetch never sets InterstitialFetched, which is why complete also ends the
		// wait.
		Assert.True(RunUntil(() => Fetched(ads) || complete, 10));
	}

	/// <summary>Fetches for the level, then shows; true when the ad was shown rather than suppressed.</summary>
	private bool FetchAndShow(AdvertisingManager ads, string levelId)
	{
		Fetch(ads, Level(levelId));
		ads.ShowInterstitial(Level(levelId));
		// The wait is 7 seconds, which covers the show timeout that the timeout test places
		// between 5 and 6 seconds.
		Assert.True(RunUntil(() => complete, 7));
		return preshow;
	}

	[Fact]
	public void TheConfigIsFetchedThenServedFromTheCacheWhenTheServerIsGone()
	{
		BackendServer server = StartServer(null);
		Load("Preloader");
		ConfigManager configs = Find<ConfigManager>();
		Config fetched = null;
		configs.Load(true).Success += c => fetched = c;
		Assert.True(RunUntil(() => fetched != null, 5));
		AdvertisingConfig advertising = new AdvertisingConfig();
		fetched.Load("advertising", advertising);
		Assert.True(advertising.Loaded);
		// The default server config, started with null, gives an AdMob weight of 2.
		Assert.Equal(2, advertising.AdMobWeighting);

		server.Stop();
		string error = null;
		// With the server stopped, Load(true) reports an error instead of answering from the
		// cache.
		configs.Load(true).Error += message => error = message;
		Assert.True(RunUntil(() => error != null, 5));

		Config cached = null;
		configs.Load(false).Success += c => cached = c;
		// Load(false) answers from the cache on a later frame, not inside the call, so cached is
		// still null right after it.
		Assert.Null(cached);
		Assert.True(RunUntil(() => cached != null, 1));
		SmallWorldsConfig smallWorlds = new SmallWorldsConfig();
		cached.Load("smallworlds", smallWorlds);
		// The cached config still holds the smallworlds URL of the server that was stopped.
		Assert.Equal(server.Url + "/api", smallWorlds.Url);
	}

	[Fact]
	public void AnAdFetchedAtLevelStartIsShownAtLevelEndWhileTheGameWaits()
	{
		Ads(AdMobOnly);
		LevelManager levels = Find<LevelManager>();
		levels.LoadLevel("level2");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Level2", 3));
		Assert.True(RunUntil(() => Fetched(Find<AdvertisingManager>()), 10));
		Engine.Run(0.5f);
		GameManager game = Find<GameManager>();
		game.StartGame();
		game.Complete();
		Engine.Run(6);
		// Clearing the log here leaves only the lines logged while the ad is shown.
		FlurryAndroid.Logged.Clear();

		Find<LevelCompleteModel>().Menu();
		Engine.Run(0.3f);

		Assert.True(preshow);
		// While the ad is showing, a level load is in progress but Level2 stays loaded. StartMenu
		// only loads after the ad has completed.
		Assert.True(levels.IsLoading);
		Assert.Equal("Level2", Application.loadedLevelName);

		Assert.True(RunUntil(() => Application.loadedLevelName == "StartMenu", 3));
		Assert.True(complete);
		Assert.Contains(FlurryAndroid.Logged, line => line.StartsWith("InterstitialServed") && line.Contains("Provider=AdMob"));
	}

	[Fact]
	public void AdsAreSuppressedBeforeTheMinimumLevelAndBetweenLevelsPerAd()
	{
		Assert.False(FetchAndShow(Ads(AdMobOnly), "level1"));

		Restart();
		complete = false;
		// With InterstitialLevelsPerAd set to 2, level2 is suppressed too. complete is reset
		// because the field keeps its value across Restart.
		Assert.False(FetchAndShow(Ads(AdMobOnly.Replace("\"InterstitialLevelsPerAd\":1", "\"InterstitialLevelsPerAd\":2")), "level2"));
	}

	[Fact]
	public void AnAdIsSuppressedWithinTheMinimumIntervalOfTheLastOne()
	{
		AdvertisingManager ads = Ads(AdMobOnly);
		// Marking an ad as served just now puts the next one within the 60 second
		// InterstitialMinInterval.
		Find<PlaySession>().InterstitialServedTime = Time.realtimeSinceStartup;

		Assert.False(FetchAndShow(ads, "level2"));
	}

	[Fact]
	public void AFailedFetchFallsBackToTheNextProvider()
	{
		// A fixed seed makes the weighted provider order repeatable. With weights of 1000 to 1,
		// AdMob almost always comes first, and since it has no fill the fetch falls back to
		// Chartboost.
		Random.seed = 1;
		AdMobAndroid.Fill = false;
		FlurryAndroid.Logged.Clear();

		Assert.True(FetchAndShow(Ads(AdMobOnly.Replace("\"AdMobWeighting\":1", "\"AdMobWeighting\":1000,\"ChartBoostWeighting\":1")), "level2"));
		Assert.Contains(FlurryAndroid.Logged, line => line.Contains("Provider=Chartboost"));
	}

	[Fact]
	public void AShowThatNeverAnswersCompletesAtTheTimeout()
	{
		// Renaming the key makes Flurry the only weighted provider.
		AdvertisingManager ads = Ads(AdMobOnly.Replace("AdMobWeighting", "FlurryWeighting"));
		Fetch(ads, Level("level2"));
		FlurryAndroid.Fill = false;
		FlurryAndroid.Logged.Clear();

		ads.ShowInterstitial(Level("level2"));
		// complete is still false after 5 seconds but true after 6, so the show timeout lies
		// between them. No InterstitialServed line is logged.
		Engine.Run(5);
		Assert.False(complete);
		Engine.Run(1);

		Assert.True(complete);
		Assert.DoesNotContain(FlurryAndroid.Logged, line => line.StartsWith("InterstitialServed"));
	}

	[Fact]
	public void TheConfigTakesFractionsAndEachWeightSetsItsProvidersOdds()
	{
		AdvertisingConfig config = new AdvertisingConfig();
		config.FromJson("{\"FlurryWeighting\":2,\"ChartBoostWeighting\":3,\"InterstitialMinInterval\":0.5,\"TryAnotherProviderTimeframe\":2.5}");
		Assert.True(config.Loaded);
		Assert.Equal(0.5f, config.InterstitialMinInterval);
		Assert.Equal(2.5f, config.TryAnotherProviderTimeframe);

		Random.seed = 1;
		int flurryFirst = 0;
		for (int i = 0; i < 10000; i++)
		{
			if (InterstitailPriorityList.Create(config)[0].Provider == AdvertisingProvider.Flurry)
			{
				flurryFirst++;
			}
		}
		// Weights of 2 and 3 give Flurry first place 2 times in 5, about 4000 of 10000 draws. The
		// 3700 to 4300 range allows for random spread.
		Assert.InRange(flurryFirst, 3700, 4300);

		// A config with no weights gives an empty priority list.
		Assert.Empty(InterstitailPriorityList.Create(new AdvertisingConfig()));
	}
}
