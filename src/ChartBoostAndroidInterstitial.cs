/*
 * Adapts the Chartboost Android plugin to the Interstitial base class for the advertising manager.
 * The constructor starts the plugin and subscribes to its static events; Fetch caches an
 * interstitial and Show displays it, both reporting true at once. Cache success or failure becomes
 * FetchComplete, and finish, close or failure events become Complete, carrying whether an ad was
 * cached or shown since the last Fetch and whether it was clicked.
 */
using UnityEngine;

public class ChartBoostAndroidInterstitial : Interstitial<ChartBoostAndroidInterstitial>
{
    /// <summary>
    /// Reset by Fetch and set once an ad is cached or shown; copied into each completion as Served,
    /// which decides whether the manager records and logs the ad.
    /// </summary>
    private bool served = false;

    private string appId = "CHARTBOOST_APP_ID";
    private string appSignature = "CHARTBOOST_APP_SIGNATURE";
    private bool shouldRequestInterstitialsInFirstSession = true;

    public ChartBoostAndroidInterstitial()
    {
        // The plugin is started here, so creating the adapter in the manager's Start is what sets
        // up Chartboost.
        ChartBoostAndroid.init(appId, appSignature, shouldRequestInterstitialsInFirstSession);
        ChartBoostAndroid.onStart();

        ChartBoostAndroidManager.didFailToLoadMoreAppsEvent += didFailToLoadMoreAppsEvent;
        ChartBoostAndroidManager.didCacheInterstitialEvent += didCacheInterstitialEvent;
        ChartBoostAndroidManager.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
        ChartBoostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
        ChartBoostAndroidManager.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
        ChartBoostAndroidManager.didCloseMoreAppsEvent += didCloseMoreAppsEvent;
        ChartBoostAndroidManager.didFailToLoadInterstitialEvent += didFailToLoadInterstitialEvent;
        ChartBoostAndroidManager.didShowInterstitialEvent += didShowInterstitialEvent;
        ChartBoostAndroidManager.didShowMoreAppsEvent += didShowMoreAppsEvent;
    }

    public override bool Fetch()
    {
        served = false;

        // Only requests the ad; the result comes back through didCacheInterstitialEvent or
        // didFailToLoadInterstitialEvent.
        ChartBoostAndroid.cacheInterstitial(null);
        return true;
    }

    public override bool Show()
    {
        ChartBoostAndroid.showInterstitial(null);
        return true;
    }

    private void didFailToLoadMoreAppsEvent()
    {
        Debug.Log("didFailToLoadMoreAppsEvent");
        DispatchComplete(false);
    }

    private void didCacheInterstitialEvent(string location)
    {
        Debug.Log("didCacheInterstitialEvent: " + location);
        served = true;
        DispatchFetchComplete(AdvertisingProvider.Chartboost, true);
    }

    private void didCacheMoreAppsEvent()
    {
        Debug.Log("didCacheMoreAppsEvent");
    }

    private void didFinishInterstitialEvent(string param)
    {
        Debug.Log("didFinishInterstitialEvent: " + param);
        // A "click" finish counts as tapped; any other value ends the ad untapped.
        if (param == "click")
        {
            DispatchComplete(true);
        }
        else
        {
            DispatchComplete(false);
        }
    }

    private void didFinishMoreAppsEvent(string param)
    {
        Debug.Log("didFinishMoreAppsEvent: " + param);
        // Values other than "click" and "close" dispatch nothing.
        if (param == "click")
        {
            DispatchComplete(true);
        }
        else if (param == "close")
        {
            DispatchComplete(false);
        }
    }

    private void didCloseMoreAppsEvent()
    {
        Debug.Log("didCloseMoreAppsEvent");
        DispatchComplete(false);
    }

    private void didFailToLoadInterstitialEvent(string location)
    {
        Debug.Log("didFailToLoadInterstitialEvent: " + location);
        DispatchFetchComplete(AdvertisingProvider.Chartboost, false);
    }

    private void didShowInterstitialEvent(string location)
    {
        Debug.Log("didShowInterstitialEvent: " + location);
        served = true;
    }

    private void didShowMoreAppsEvent()
    {
        Debug.Log("didShowMoreAppsEvent");
    }

    /// <summary>
    /// Builds the completion for the manager; Served reflects the latest cache or show since Fetch.
    /// </summary>
    private void DispatchComplete(bool tapped)
    {
        InterstitialComplete interstitialComplete = new InterstitialComplete();
        interstitialComplete.Provider = AdvertisingProvider.Chartboost;
        interstitialComplete.Served = served;
        interstitialComplete.Tapped = tapped;
        DispatchComplete(AdvertisingProvider.Chartboost, interstitialComplete);
    }
}
