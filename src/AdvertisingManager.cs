/*
 * Chooses, fetches and shows full-screen interstitial ads, falling back across several ad
 * providers. FetchInterstitial reloads the advertising config; when that load completes, a
 * weighted random provider order is built and providers are tried in turn until one starts a
 * fetch, and that provider's FetchComplete result either marks an ad ready or, within a time
 * window, moves on to the next provider. ShowInterstitial later uses up the ready ad, raises
 * Preshow, waits PreshowDelay, raises Show on the provider that fetched it and arms a timeout. The
 * early exits of ShowInterstitial raise InterstitialComplete directly, and a shown ad raises it on
 * completion or after the timeout.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AdvertisingManager : Singleton<AdvertisingManager>
{
    /// <summary>
    /// All five adapters are created in Start and report into the same OnInterstitialComplete and
    /// OnInterstitialFetchComplete handlers.
    /// </summary>
    private FlurryAndroidInterstitial flurryAndroidInterstitial;
    private FlurryIosInterstitial flurryIosInterstitial;

    private ChartBoostIosInterstitial chartboostIosInterstitial;
    private ChartBoostAndroidInterstitial chartboostAndroidInterstitial;

    private AdMobAndroidInterstitial adMobAndroidInterstitial;

    /// <summary>
    /// Set by ShowInterstitial; OnInterstitialComplete subtracts it to get the duration logged for
    /// a served ad.
    /// </summary>
    private float InterstitialStartTime;
    /// <summary>
    /// Set by FetchInterstitial; OnInterstitialFetchComplete measures elapsed time from here
    /// against TryAnotherProviderTimeframe.
    /// </summary>
    private float InterstitialFetchStartTime;

    /// <summary>
    /// Walks the provider order built in InterstitialConfigComplete; Current is the provider whose
    /// fetch is awaited and whose ad is shown. Before the first build and after MoveNext runs out,
    /// Current is null, which the pause, fetch-complete and timeout handlers check for.
    /// </summary>
    private List<InterstitialPriority>.Enumerator interstitialPriorities;
    private int interstitialPriorityIndex;

    /// <summary>
    /// True once the current provider reports a fetched ad; FetchInterstitial returns early while
    /// it is set and ShowInterstitial clears it, so each fetched ad leads to at most one show
    /// attempt.
    /// </summary>
    private bool InterstitialFetched = false;
    /// <summary>
    /// Cleared when a show starts and set by OnInterstitialComplete; OnInterstitialTimeout
    /// dispatches completion only while it is still false.
    /// </summary>
    private bool _interstitialShown = false;

    /// <summary>
    /// Filled by ConfigSuccess; Loaded and Error are reset before each load. A non-null Error makes
    /// FetchInterstitial and ShowInterstitial bail out, and PreloadConfig is the only path here
    /// that clears it while set.
    /// </summary>
    private AdvertisingConfig config = new AdvertisingConfig();

    /// <summary>
    /// The level passed to the latest fetch or show; SuppressInterstitial reads its index.
    /// </summary>
    private Level Level;

    // Delay in seconds between the preshow notification and the RFI being displayed
    private float PreshowDelay = 0.5f;

    // Call back after given seconds to determine if RFI has completed - shouldn't occur but is in place as failsafe
    private float InterstitialTimeout = 5.0f;


    /// <summary>
    /// For a displayed ad these fire in the order Preshow, Show, Complete; the early-exit paths
    /// raise only Complete.
    /// </summary>
    public event EventHandler InterstitialPreshow;
    public event EventHandler InterstitialShow;
    public event EventHandler InterstitialComplete;

    private SettingsManager settingsManager
    {
        get
        {
            return Singleton<SettingsManager>.Instance;
        }
    }

    /// <summary>
    /// Read on every fetch and show, so a settings change applies from the next call.
    /// </summary>
    private bool adsEnabled
    {
        get
        {
            return Singleton<SettingsManager>.Instance.Settings.AdsEnabled;
        }
    }

    private bool InterstitialShown
    {
        get
        {
            return _interstitialShown;
        }
        set
        {
            _interstitialShown = value;
        }
    }

    void Awake()
    {
        PlaySession.Init();
        // Keeps the manager and the adapters it owns alive across scene loads.
        DontDestroyOnLoad(transform.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Flurry
        flurryAndroidInterstitial = new FlurryAndroidInterstitial();
        // Adapters report back only through these events, so each must be subscribed before
        // FetchInterstitial can reach it.
        flurryAndroidInterstitial.Complete += OnInterstitialComplete;
        flurryAndroidInterstitial.FetchComplete += OnInterstitialFetchComplete;

        flurryIosInterstitial = new FlurryIosInterstitial();
        flurryIosInterstitial.Complete += OnInterstitialComplete;
        flurryIosInterstitial.FetchComplete += OnInterstitialFetchComplete;

        // ChartBoost
        chartboostAndroidInterstitial = new ChartBoostAndroidInterstitial();
        chartboostAndroidInterstitial.Complete += OnInterstitialComplete;
        chartboostAndroidInterstitial.FetchComplete += OnInterstitialFetchComplete;

        chartboostIosInterstitial = new ChartBoostIosInterstitial();
        chartboostIosInterstitial.Complete += OnInterstitialComplete;
        chartboostIosInterstitial.FetchComplete += OnInterstitialFetchComplete;

        // AdMob
        adMobAndroidInterstitial = new AdMobAndroidInterstitial();
        adMobAndroidInterstitial.Complete += OnInterstitialComplete;
        adMobAndroidInterstitial.FetchComplete += OnInterstitialFetchComplete;

        if (Application.loadedLevelName != "StartMenu")
        {
        }
    }

    /// <summary>
    /// Only resume (pauseStatus false) matters. When the current provider is Flurry or AdMob the
    /// ready ad is dropped, so the next FetchInterstitial fetches again instead of returning early;
    /// a Chartboost ad stays marked as fetched.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        InterstitialPriority priority = interstitialPriorities.Current;
        // No provider order exists yet or it has run out, so there is nothing to invalidate.
        if (priority == null) { return; }

        // If the device wakes again and this is a Flurry RFI, it may have expired so flush it from the queue to be certain of a fresh one being downloaded next
        if (!pauseStatus && priority.Provider == AdvertisingProvider.Flurry)
        {
            Debug.Log("AdvertisingManager: Invalidating Flurry interstitial.");
            InterstitialFetched = false;
        }
        if (!pauseStatus && priority.Provider == AdvertisingProvider.AdMob)
        {
            Debug.Log("AdvertisingManager: Invalidating AdMob interstitial.");
            InterstitialFetched = false;
        }
    }

    public static void Init()
    {
        // A second call finds the object made by the first through FindObjectOfType, so repeated
        // calls add no more managers.
        if (!InstanceExists())
        {
            Create();
        }
    }

    /// <summary>
    /// Starts a config load with false and clears the error flag, without building a provider order
    /// or fetching.
    /// </summary>
    public void PreloadConfig()
    {
        ConfigResponder responder = Singleton<ConfigManager>.Instance.Load(false);
        config.Loaded = false;
        config.Error = null;
        responder.Success += ConfigSuccess;
        responder.Error += ConfigError;
    }

    /// <summary>
    /// Starts an asynchronous chain: config load, then InterstitialConfigComplete builds the
    /// provider order and starts fetching. Does nothing while an ad is already fetched, when ads
    /// are disabled, or after a config error.
    /// </summary>
    public void FetchInterstitial(Level level)
    {
        Level = level;

        if (InterstitialFetched)
        {
            return;
        }

        // Taken before the config load starts, so the provider fallback window includes the time
        // the load takes.
        InterstitialFetchStartTime = Time.realtimeSinceStartup;

        if (!adsEnabled)
        {
            return;
        }

        if (config.Error != null)
        {
            return;
        }
        // Error is null here because of the check above, so true is always passed to Load.
        bool ignoreCache = config.Error == null;
        ConfigResponder responder = Singleton<ConfigManager>.Instance.Load(ignoreCache);
        // Error must be cleared here because InterstitialConfigComplete reads it to decide whether
        // this load failed.
        config.Loaded = false;
        config.Error = null;
        responder.Success += ConfigSuccess;
        responder.Error += ConfigError;
        responder.Complete += InterstitialConfigComplete;
    }

    /// <summary>
    /// Needs a prior successful fetch; without one it just raises InterstitialComplete. Level is
    /// stored first because SuppressInterstitial reads it, and the start time feeds the
    /// served-duration analytics.
    /// </summary>
    public void ShowInterstitial(Level level)
    {
        Level = level;

        InterstitialShown = false;
        InterstitialStartTime = Time.realtimeSinceStartup;

        if (!adsEnabled)
        {
            DispatchInterstitialComplete();
            return;
        }

        if (config.Error != null)
        {
            DispatchInterstitialComplete();
            return;
        }

        if (!InterstitialFetched)
        {
            DispatchInterstitialComplete();
            return;
        }
        // Cleared before the suppression check, so a suppressed show also uses up the fetched ad
        // and the next FetchInterstitial fetches again.
        InterstitialFetched = false;

        if (SuppressInterstitial())
        {
            // Dispatch ad showing is complete but needs to pause game like a pure preshow
            DispatchInterstitialComplete();
            return;
        }

        DispatchInterstitialPreshow();
        // Invoke finds the method by name, so this string must match the method; the delay gives
        // Preshow listeners, such as the sound fade, time to act.
        Invoke("ShowInterstitialWithCurrentProvider", PreshowDelay);
    }

    /// <summary>
    /// Uses Current, which still points at the provider that fetched the ad because the fallback
    /// loop stopped there.
    /// </summary>
    private void ShowInterstitialWithCurrentProvider()
    {
        InterstitialShown = false;

        // Raised before the provider call so listeners can mute audio before the ad appears.
        DispatchInterstitialShow();

        InterstitialPriority priority = interstitialPriorities.Current;
        Debug.Log("AdvertisingManager: Show interstitial using provider " +
            AdvertisingProviderName.Name(priority.Provider) + ".");

        ShowInterstitialWithProvider(priority.Provider);

        // Set up a timeout in case show has somehow failed, if it triggers before a valid resolution then the timeout is logged and completion is dispatched
        Invoke("OnInterstitialTimeout", InterstitialTimeout);
    }

    /// <summary>
    /// Runs when the config load started by FetchInterstitial finishes. A load error or suppression
    /// for the current level ends here with InterstitialComplete; otherwise a fresh provider order
    /// replaces the old enumerator and fetching starts from its first entry.
    /// </summary>
    private void InterstitialConfigComplete()
    {
        if (config.Error != null)
        {
            DispatchInterstitialComplete();
            return;
        }

        if (SuppressInterstitial())
        {
            // Dispatch ad fetching is complete but that it needs to pause game like a pure preshow
            DispatchInterstitialComplete();
            return;
        }

        // Each call draws a new random order, so consecutive fetches can try providers in
        // different orders.
        interstitialPriorities = InterstitailPriorityList.Create(config).GetEnumerator();
        FetchNextPriorityInterstitial();
    }

    /// <summary>
    /// Applies three config rules in turn, each off when its value is zero or less: a minimum level
    /// index, a level stride and a minimum time since the last served ad. Example: with
    /// InterstitialLevelsPerAd 3, level index 4 gives 4 % 3 = 1 and is suppressed, while index 6
    /// passes.
    /// </summary>
    private bool SuppressInterstitial()
    {
        int interstitialMinAdLevelIndex = config.InterstitialMinAdLevelIndex;
        int interstitialLevelsPerAd = config.InterstitialLevelsPerAd;
        float interstitialMinInterval = config.InterstitialMinInterval;

        int levelIndex = Singleton<LevelManager>.Instance.GetLevelIndex(Level);
        // Example: a minimum of 3 suppresses level indexes 0 to 2.
        if (interstitialMinAdLevelIndex > 0 &&
            levelIndex < interstitialMinAdLevelIndex)
        {
            Debug.Log("AdvertisingManager: Suppressed ad, no ads before level index " + interstitialMinAdLevelIndex + ".");
            return true;
        }
        if (interstitialLevelsPerAd > 0 &&
            levelIndex % interstitialLevelsPerAd != 0)
        {
            Debug.Log("AdvertisingManager: Suppressed ad, only show ads every " + interstitialLevelsPerAd + " levels.");
            return true;
        }

        float lastInterstitialServedTime = Singleton<PlaySession>.Instance.InterstitialServedTime;
        float timeInSeconds = Time.realtimeSinceStartup - lastInterstitialServedTime;
        // A served time of 0 or less skips this rule. Example: minimum 60, last served at 100 s,
        // now 130 s; 30 < 60, so the ad is suppressed.
        if (interstitialMinInterval > 0 &&
            lastInterstitialServedTime > 0 &&
            timeInSeconds < interstitialMinInterval)
        {
            Debug.Log("AdvertisingManager: Suppressed ad, " + timeInSeconds + "s elapsed, minimum is " + interstitialMinInterval);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Advances the enumerator until a provider's fetch starts or the order runs out. A provider
    /// whose adapters all return false from Fetch is skipped at once; one returning true ends the
    /// loop, and its result arrives later in OnInterstitialFetchComplete, which may call back here
    /// for the next provider.
    /// </summary>
    private void FetchNextPriorityInterstitial()
    {
        bool started = false;
        while (!started)
        {
            if (!interstitialPriorities.MoveNext())
            {
                // Running out ends the loop with no ad fetched; Current is now null, so later
                // fetch results are ignored.
                started = true;
                break;
            }

            InterstitialPriority priority = interstitialPriorities.Current;
            Debug.Log("AdvertisingManager: Fetch interstitial using provider " +
                AdvertisingProviderName.Name(priority.Provider) + ".");
            // Try to start the next provider, keep going if one fails
            started = FetchInterstitialWithProvider(priority.Provider);
        }
    }

    /// <summary>
    /// Tries the provider's adapters in the order listed, Android before iOS, and returns true for
    /// the first whose Fetch starts; false makes the caller move on.
    /// </summary>
    private bool FetchInterstitialWithProvider(AdvertisingProvider provider)
    {
        if (provider == AdvertisingProvider.Flurry)
        {
            if (flurryAndroidInterstitial.Fetch())
            {
                return true;
            }
            if (flurryIosInterstitial.Fetch())
            {
                return true;
            }
        }
        else if (provider == AdvertisingProvider.Chartboost)
        {
            if (chartboostAndroidInterstitial.Fetch())
            {
                return true;
            }
            if (chartboostIosInterstitial.Fetch())
            {
                return true;
            }
        }
        else if (provider == AdvertisingProvider.AdMob)
        {
            if (adMobAndroidInterstitial.Fetch())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A failure arriving after TryAnotherProviderTimeframe seconds from FetchInterstitial just
    /// stops: nothing is marked fetched and no further provider is tried. Example: with a 10 s
    /// window, a failure at 4 s tries the next provider and one at 12 s ends the chain.
    /// </summary>
    private void OnInterstitialFetchComplete(AdvertisingProvider provider, bool didFetchAd)
    {
        float timeInSeconds = Time.realtimeSinceStartup - InterstitialFetchStartTime;

        // Results from any provider but the current one are dropped, such as late callbacks from
        // providers already tried, also once the list has run out.
        InterstitialPriority priority = interstitialPriorities.Current;
        if (priority == null || provider != priority.Provider)
        {
            String title = priority != null ? priority.Provider.ToString() : "none";
            Debug.Log("AdvertisingManager: Fetch completed but provider is " +
                provider.ToString() + ", not " + title +
                " (which is the current priority) - ignoring.");
            return;
        }

        if (didFetchAd)
        {
            // Fetch succeeded, don't try another provider.
            InterstitialFetched = true;
        }
        else if (timeInSeconds < config.TryAnotherProviderTimeframe)
        {
            // Fetch failed, try the next provider.
            Debug.Log("AdvertisingManager: Trying another provider.");
            FetchNextPriorityInterstitial();
            return;
        }
    }

    /// <summary>
    /// Mirrors FetchInterstitialWithProvider, calling Show on the first adapter of the provider
    /// that accepts it.
    /// </summary>
    private bool ShowInterstitialWithProvider(AdvertisingProvider provider)
    {
        if (provider == AdvertisingProvider.Flurry)
        {
            if (flurryAndroidInterstitial.Show())
            {
                return true;
            }
            if (flurryIosInterstitial.Show())
            {
                return true;
            }
        }
        else if (provider == AdvertisingProvider.Chartboost)
        {
            if (chartboostAndroidInterstitial.Show())
            {
                return true;
            }
            if (chartboostIosInterstitial.Show())
            {
                return true;
            }
        }
        else if (provider == AdvertisingProvider.AdMob)
        {
            if (adMobAndroidInterstitial.Show())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Handles the end of a display from any adapter. Setting InterstitialShown stops the pending
    /// timeout from raising a second completion, and the served time recorded below feeds the
    /// minimum-interval rule in SuppressInterstitial.
    /// </summary>
    private void OnInterstitialComplete(AdvertisingProvider provider, InterstitialComplete complete)
    {
        InterstitialShown = true;

        float timeInSeconds = Time.realtimeSinceStartup - InterstitialStartTime;
        if (complete.Served)
        {
            Singleton<PlaySession>.Instance.InterstitialServedTime = Time.realtimeSinceStartup;
            
            InterstitialServedEvent evt = new InterstitialServedEvent();
            // Measured from ShowInterstitial, so it includes PreshowDelay.
            evt.Duration = timeInSeconds;
            evt.Tapped = complete.Tapped;
            evt.Provider = complete.Provider;
            Singleton<AnalyticsManager>.Instance.LogEvent(evt, false);

            if (complete.Tapped)
            {   
                InterstitialTappedEvent tapEvent = new InterstitialTappedEvent();
                tapEvent.Playtime = Time.realtimeSinceStartup;
                tapEvent.Provider = complete.Provider;
                Singleton<AnalyticsManager>.Instance.LogEvent(tapEvent, false);
            }
        }

        DispatchInterstitialComplete();
    }

    private void DispatchInterstitialPreshow()
    {
        // The null check skips raising when nothing is subscribed, since invoking a null delegate
        // would throw.
        if (InterstitialPreshow != null)
        {
            InterstitialPreshow(this, EventArgs.Empty);
        }
    }

    private void DispatchInterstitialShow()
    {
        if (InterstitialShow != null)
        {
            InterstitialShow(this, EventArgs.Empty);
        }
    }

    private void DispatchInterstitialComplete()
    {
        if (InterstitialComplete != null)
        {
            InterstitialComplete(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Fires InterstitialTimeout seconds after the provider Show call; if no completion has arrived
    /// by then, it logs the current provider and raises InterstitialComplete so the game can
    /// continue.
    /// </summary>
    private void OnInterstitialTimeout()
    {
        // If RFI has resolved then ignore past this point
        if (InterstitialShown)
        {
            return;
        }

        InterstitialPriority priority = interstitialPriorities.Current;
        String title = priority != null ? AdvertisingProviderName.Name(priority.Provider) : "none";
        Debug.LogWarning("AdvertisingManager: Interstitial display timeout condition detected: " + title);
        DispatchInterstitialComplete();
    }

    /// <summary>
    /// Copies the "advertising" section of the main config into the shared config object that
    /// fetching, showing and suppression read.
    /// </summary>
    private void ConfigSuccess(Config mainConfig)
    {
        mainConfig.Load("advertising", config);
    }

    private void ConfigError(string message)
    {
        // Set this field to flag up that an advertising config error has occurred since load, will reset each session
        config.Error = message;
    }

    // Lazy instance creation.

    static bool InstanceExists()
    {
        // Checks the cached instance first, then searches the loaded scene and caches what it
        // finds.
        if (instance != null)
        {
            return true;
        }

        instance = (AdvertisingManager)GameObject.FindObjectOfType(typeof(AdvertisingManager));
        return (instance != null);
    }

    /// <summary>
    /// Adds the component by type name; its Awake then keeps the new object alive across scene
    /// loads.
    /// </summary>
    static void Create()
    {
        GameObject go = new GameObject("AdvertisingManager");
        go.AddComponent("AdvertisingManager");
    }
}
