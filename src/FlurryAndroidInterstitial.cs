/*
 * Adapts the Flurry Android plugin for the advertising manager. Flurry reports both fetch and
 * display through the same receive and fail events, so the fetching and showing flags record which
 * request is pending and route each event to FetchComplete, Complete or both. Closing, render
 * failure, no ad available and leaving the app end a display as Complete.
 */
using UnityEngine;

public class FlurryAndroidInterstitial : Interstitial<FlurryAndroidInterstitial>
{
    private bool served = false;
    /// <summary>
    /// Set by Fetch and cleared when a fetch result is dispatched; while set, receive and fail
    /// events count as fetch results.
    /// </summary>
    private bool fetching = false;
    /// <summary>
    /// Set by Show and cleared by any completion; while set, receive and fail events also end the
    /// display.
    /// </summary>
    private bool showing = false;

    private string interstitialAdSpace = "Gopher Launch Android Interstitials";

    public FlurryAndroidInterstitial()
    {
        FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
        FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
        FlurryAndroidManager.onAdClosedEvent += onAdClosedEvent;
        FlurryAndroidManager.onApplicationExitEvent += onApplicationExitEvent;
        FlurryAndroidManager.onRenderFailedEvent += onRenderFailedEvent;
        FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
        FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
    }

    public override bool Fetch()
    {
        served = false;

        FlurryAndroid.fetchAdsForSpace(interstitialAdSpace, FlurryAdPlacement.INTERSTITIAL_GAME_BOARD);
        fetching = true;
        return true;
    }

    public override bool Show()
    {
        FlurryAndroid.displayAd(interstitialAdSpace, FlurryAdPlacement.INTERSTITIAL_GAME_BOARD, 1000);
        showing = true;
        return true;
    }

    private void adAvailableForSpaceEvent(string adSpace)
    {
        Debug.Log("Ad available.");
    }

    private void adNotAvailableForSpaceEvent(string adSpace)
    {
        Debug.Log("adNotAvailableForSpaceEvent: " + adSpace);
        DispatchComplete(false);
    }

    private void onAdClosedEvent(string adSpace)
    {
        Debug.Log("onAdClosedEvent: " + adSpace);
        DispatchComplete(false);
    }

    /// <summary>
    /// Leaving the application is reported as a tap.
    /// </summary>
    private void onApplicationExitEvent(string adSpace)
    {
        Debug.Log("onApplicationExitEvent: " + adSpace);
        DispatchComplete(true);
    }

    private void onRenderFailedEvent(string adSpace)
    {
        Debug.Log("onRenderFailedEvent: " + adSpace);
        DispatchComplete(false);
    }

    private void spaceDidFailToReceiveAdEvent(string adSpace)
    {
        Debug.Log("spaceDidFailToReceiveAdEvent: " + adSpace);
        if (fetching)
        {
            DispatchFetchComplete(false);
        }
        if (showing)
        {
            DispatchComplete(false);
        }
    }

    /// <summary>
    /// If both flags are set, one event reports the fetch and also completes the display, the
    /// latter marked as tapped.
    /// </summary>
    private void spaceDidReceiveAdEvent(string adSpace)
    {
        Debug.Log("spaceDidReceiveAdEvent: " + adSpace);
        served = true;
        if (fetching)
        {
            DispatchFetchComplete(true);
        }
        if (showing)
        {
            DispatchComplete(true);
        }
    }

    /// <summary>
    /// Overloads the base method with the provider fixed and clears fetching first, so later events
    /// for this fetch are no longer routed as fetch results.
    /// </summary>
    private void DispatchFetchComplete(bool success)
    {
        fetching = false;
        DispatchFetchComplete(AdvertisingProvider.Flurry, success);
    }

    private void DispatchComplete(bool tapped)
    {
        showing = false;
        InterstitialComplete interstitialComplete = new InterstitialComplete();
        interstitialComplete.Provider = AdvertisingProvider.Flurry;
        interstitialComplete.Served = served;
        interstitialComplete.Tapped = tapped;
        DispatchComplete(AdvertisingProvider.Flurry, interstitialComplete);
    }
}
