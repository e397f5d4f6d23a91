/*
 * Chartboost iOS adapter whose Fetch and Show return false, so the manager's fallback passes
 * straight on to the next adapter or provider. Its private handlers map Chartboost callbacks like
 * the Android adapter: cache success or failure becomes FetchComplete, and dismiss, close, click
 * and More Apps outcomes become Complete with the served flag.
 */
using UnityEngine;

public class ChartBoostIosInterstitial : Interstitial<ChartBoostIosInterstitial>
{
    private bool served = false;

    public ChartBoostIosInterstitial()
    {
    }

    public override bool Fetch()
    {
        // Still resets served, so a completion reports only ads cached after this call.
        served = false;

        return false;
    }

    public override bool Show()
    {
        return false;
    }

    private void didFailToLoadInterstitialEvent(string location)
    {
        Debug.Log("didFailToLoadInterstitialEvent: " + location);
        DispatchFetchComplete(AdvertisingProvider.Chartboost, false);
    }

    private void didDismissInterstitialEvent(string location)
    {
        Debug.Log("didDismissInterstitialEvent: " + location);
        DispatchComplete(false);
    }

    private void didCloseInterstitialEvent(string location)
    {
        Debug.Log("didCloseInterstitialEvent: " + location);
        DispatchComplete(false);
    }

    /// <summary>
    /// A click on the interstitial is reported as tapped; dismiss and close are not.
    /// </summary>
    private void didClickInterstitialEvent(string location)
    {
        Debug.Log("didClickInterstitialEvent: " + location);
        DispatchComplete(true);
    }

    private void didCacheInterstitialEvent(string location)
    {
        Debug.Log("didCacheInterstitialEvent: " + location);
        served = true;
        DispatchFetchComplete(AdvertisingProvider.Chartboost, true);
    }

    private void didFailToLoadMoreAppsEvent()
    {
        Debug.Log("didFailToLoadMoreAppsEvent");
        DispatchComplete(false);
    }

    private void didFinishMoreAppsEvent(string param)
    {
        Debug.Log("didFinishMoreAppsEvent: " + param);
        if (param == "click")
        {
            DispatchComplete(true);
        }
        else if (param == "close")
        {
            DispatchComplete(false);
        }
    }

    private void didCacheMoreAppsEvent()
    {
        Debug.Log("didCacheMoreAppsEvent");
    }

    /// <summary>
    /// Same completion shape as the Android adapter, with Served taken from the latest cache.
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
