/*
 * Flurry iOS adapter that subscribes to the plugin's events but returns false from Fetch and Show,
 * so the manager tries other adapters instead. Receive and fail events map to FetchComplete, and
 * dismiss or render failure end a display untapped with the served flag.
 */
using UnityEngine;

public class FlurryIosInterstitial : Interstitial<FlurryIosInterstitial>
{
    /// <summary>
    /// Reset on Fetch and set when an ad is received; copied into each completion.
    /// </summary>
    private bool served = false;

    public FlurryIosInterstitial()
    {
        FlurryManager.spaceDidDismissEvent += spaceDidDismissEvent;
        FlurryManager.spaceWillLeaveApplicationEvent += spaceWillLeaveApplicationEvent;
        FlurryManager.spaceDidFailToRenderEvent += spaceDidFailToRenderEvent;
        FlurryManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
        FlurryManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
    }

    public override bool Fetch()
    {
        served = false;

        return false;
    }

    public override bool Show()
    {
        return false;
    }

    private void spaceDidDismissEvent(string adSpace)
    {
        DispatchComplete(false);
    }

    /// <summary>
    /// Leaving the app dispatches nothing here, unlike the Android adapter, which counts it as a
    /// tap.
    /// </summary>
    private void spaceWillLeaveApplicationEvent(string adSpace)
    {
    }

    private void spaceDidFailToRenderEvent(string adSpace)
    {
        DispatchComplete(false);
    }

    private void spaceDidFailToReceiveAdEvent(string adSpace)
    {
        DispatchFetchComplete(false);
    }

    private void spaceDidReceiveAdEvent(string adSpace)
    {
        served = true;
        DispatchFetchComplete(true);
    }

    private void DispatchComplete(bool tapped)
    {
        InterstitialComplete interstitialComplete = new InterstitialComplete();
        interstitialComplete.Provider = AdvertisingProvider.Flurry;
        interstitialComplete.Served = served;
        interstitialComplete.Tapped = tapped;
        DispatchComplete(AdvertisingProvider.Flurry, interstitialComplete);
    }

    /// <summary>
    /// Fixes the provider so handlers pass only the result.
    /// </summary>
    private void DispatchFetchComplete(bool didRecieveAd)
    {
        DispatchFetchComplete(AdvertisingProvider.Flurry, didRecieveAd);
    }
}
