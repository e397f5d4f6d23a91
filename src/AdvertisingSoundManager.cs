/*
 * Silences game audio around an interstitial by listening to the advertising manager's events. On
 * Preshow it fades the global listener volume from 1 to 0 over FadeOutTime unless sound is muted;
 * on Show it cuts the fade short and sets volume to 0. Each handler removes itself after running
 * once, so a component reacts to one ad only.
 */
using System;
using System.Collections;

using UnityEngine;

public class AdvertisingSoundManager : MonoBehaviour
{
    public float FadeOutTime = 0.4f;

    void Start()
    {
        Singleton<AdvertisingManager>.Instance.InterstitialPreshow += OnInterstitialPreshow;
        Singleton<AdvertisingManager>.Instance.InterstitialShow += OnInterstitialShow;
    }

    private void OnDestroy()
    {
        // Checks HasInstance before touching Instance, so teardown skips unsubscribing when no
        // manager exists.
        if (!Singleton<AdvertisingManager>.HasInstance) { return; }

        Singleton<AdvertisingManager>.Instance.InterstitialPreshow -= OnInterstitialPreshow;
        Singleton<AdvertisingManager>.Instance.InterstitialShow -= OnInterstitialShow;
    }

    private void OnInterstitialPreshow(System.Object sender, EventArgs e)
    {
        if (!Singleton<SettingsManager>.Instance.Settings.Mute)
        {
            // Fade out to hide the load glitch
            Hashtable args = new Hashtable();
            args.Add("from", 1.0f);
            args.Add("to", 0.0f);
            args.Add("time", FadeOutTime);
            // iTween calls OnVolumeUpdate by name with each interpolated value, so the method name
            // must stay in sync.
            args.Add("onupdate", "OnVolumeUpdate");
            iTween.ValueTo(gameObject, args);
        }

        Singleton<AdvertisingManager>.Instance.InterstitialPreshow -= OnInterstitialPreshow;
    }

    private void OnVolumeUpdate(float value)
    {
        AudioListener.volume = value;
    }

    private void OnInterstitialShow(System.Object sender, EventArgs e)
    {
        // Kill the fade out if it's not complete, set volume zero.
        iTween.Stop(gameObject);
        AudioListener.volume = 0.0f;
        Singleton<AdvertisingManager>.Instance.InterstitialShow -= OnInterstitialShow;
    }
}
