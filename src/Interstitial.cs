/*
 * Base class for the provider adapters: subclasses implement Fetch and Show, returning whether a
 * request was started, and report results through the protected dispatch helpers, which raise
 * Complete and FetchComplete only when something has subscribed.
 */
using UnityEngine;

public abstract class Interstitial<T>
{
    public delegate void OnComplete(AdvertisingProvider provider, InterstitialComplete interstitialComplete);
    public event OnComplete Complete;

    public delegate void OnFetchComplete(AdvertisingProvider provider, bool didRecieveAd);
    public event OnFetchComplete FetchComplete;

    public abstract bool Fetch();

    public abstract bool Show();

    protected Interstitial()
    {
    }

    protected void DispatchComplete(AdvertisingProvider provider, InterstitialComplete interstitialComplete)
    {
        if (Complete != null)
        {
            Complete(provider, interstitialComplete);
        }
    }

    protected void DispatchFetchComplete(AdvertisingProvider provider, bool didRecieveAd)
    {
        if (FetchComplete != null)
        {
            FetchComplete(provider, didRecieveAd);
        }
    }
}
