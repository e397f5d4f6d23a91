/*
 * Connects the AdMob Android plugin to the interstitial base class. The constructor attaches
 * handlers to ten AdMobAndroidManager events and then initializes the plugin. Fetch and Show start
 * requests and set the fetching and showing flags. The plugin callbacks that follow report results
 * back through the two private dispatch helpers. Those helpers clear the flags and forward the
 * results to the base class, tagged with AdvertisingProvider.AdMob.
 */
using UnityEngine;

public class AdMobAndroidInterstitial : Interstitial<AdMobAndroidInterstitial>
{
    /// <summary>
    /// Fetch resets this and either presenting callback sets it, so it records whether an ad
    /// appeared since the last Fetch; DispatchComplete copies it into InterstitialComplete.Served.
    /// </summary>
    bool served;
    /// <summary>
    /// True from Fetch until the next DispatchFetchComplete; the interstitial failure handler
    /// reports a fetch failure only while it is set.
    /// </summary>
    bool fetching;
    /// <summary>
    /// True from Show until the next DispatchComplete; the interstitial dismiss, leave and failure
    /// handlers report only while it is set, so the first of them to report silences the rest for
    /// that show.
    /// </summary>
    bool showing;

    string publisherId = "YOUR_ADMOB_PUBLISHER_ID";

    public AdMobAndroidInterstitial()
    {
        AdMobAndroidManager.dismissingScreenEvent += dismissingScreenEvent;
        AdMobAndroidManager.failedToReceiveAdEvent += failedToReceiveAdEvent;
        AdMobAndroidManager.leavingApplicationEvent += leavingApplicationEvent;
        AdMobAndroidManager.presentingScreenEvent += presentingScreenEvent;
        AdMobAndroidManager.receivedAdEvent += receivedAdEvent;
        AdMobAndroidManager.interstitialDismissingScreenEvent += interstitialDismissingScreenEvent;
        AdMobAndroidManager.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
        AdMobAndroidManager.interstitialLeavingApplicationEvent += interstitialLeavingApplicationEvent;
        AdMobAndroidManager.interstitialPresentingScreenEvent += interstitialPresentingScreenEvent;
        AdMobAndroidManager.interstitialReceivedAdEvent += interstitialReceivedAdEvent;

        AdMobAndroid.init(publisherId);
    }

    /// <summary>
    /// Always returns true; the real outcome arrives later when a received or failed callback
    /// reaches DispatchFetchComplete.
    /// </summary>
    public override bool Fetch()
    {
        served = false;

        AdMobAndroid.requestInterstital(publisherId);

        fetching = true;

        return true;
    }

    /// <summary>
    /// Returns true at once; the result of the show arrives later through DispatchComplete.
    /// </summary>
    public override bool Show()
    {
        AdMobAndroid.displayInterstital();

        showing = true;

        return true;
    }

    /// <summary>
    /// Unlike the interstitial handlers below, these non-interstitial handlers report without
    /// checking fetching or showing, and a dismissal here counts as tapped.
    /// </summary>
    private void dismissingScreenEvent()
    {
        Debug.Log("dismissingScreenEvent");

        DispatchComplete(true);
    }

    private void failedToReceiveAdEvent(string error)
    {
        Debug.Log("failedToReceiveAdEvent: " + error);
        DispatchComplete(false);
    }

    private void leavingApplicationEvent()
    {
        Debug.Log("leavingApplicationEvent");
        DispatchComplete(true);
    }

    private void presentingScreenEvent()
    {
        Debug.Log("presentingScreenEvent");
        served = true;
    }

    private void receivedAdEvent()
    {
        Debug.Log("receivedAdEvent");

        DispatchFetchComplete(true);
    }

    private void interstitialDismissingScreenEvent()
    {
        Debug.Log("interstitialDismissingScreenEvent");

        // A tap has already completed the show when the ad left the application.
        if (showing)
        {
            DispatchComplete(false);
        }
    }

    private void interstitialFailedToReceiveAdEvent(string error)
    {
        Debug.Log("interstitialFailedToReceiveAdEvent: " + error);

        // A failure may arrive during a fetch or during a show; the flags pick which result it
        // reports, and it reports both when both flags are set.
        if (fetching)
        {
            DispatchFetchComplete(false);
        }

        if (showing)
        {
            DispatchComplete(false);
        }
    }

    private void interstitialLeavingApplicationEvent()
    {
        Debug.Log("interstitialLeavingApplicationEvent");
        if (showing)
        {
            DispatchComplete(true);
        }
    }

    private void interstitialPresentingScreenEvent()
    {
        Debug.Log("interstitialPresentingScreenEvent");
        served = true;
    }

    private void interstitialReceivedAdEvent()
    {
        Debug.Log("interstitialReceivedAdEvent");

        DispatchFetchComplete(true);
    }

    void DispatchFetchComplete(bool success)
    {
        // Cleared before forwarding, so a later interstitial failure callback does not report a
        // second fetch result.
        fetching = false;

        DispatchFetchComplete(AdvertisingProvider.AdMob, success);
    }

    /// <summary>
    /// Leaving the app counts as a tap; a dismissal alone does not.
    /// </summary>
    void DispatchComplete(bool tapped)
    {
        // Example: the ad leaves the application, which reports tapped true and clears this flag;
        // the dismissal that follows then finds showing false and reports nothing more.
        showing = false;

        InterstitialComplete info = new InterstitialComplete();
        info.Provider = AdvertisingProvider.AdMob;
        info.Served = served;
        info.Tapped = tapped;

        DispatchComplete(AdvertisingProvider.AdMob, info);
    }
}
