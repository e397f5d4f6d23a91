/*
 * Custom event for a tap on an interstitial, reporting the playtime and which provider served the
 * ad.
 */
using System.Collections.Generic;

public class InterstitialTappedEvent : CustomEvent
{
    public float Playtime;
    public AdvertisingProvider Provider;

    public InterstitialTappedEvent() : base("InterstitialTapped")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get
        {
            // Playtime keeps one decimal, so 12 is sent as "12.0".
            return new Dictionary<string, string>
            {
                { "Playtime", Playtime.ToString("0.0") },
                { "Provider", AdvertisingProviderName.Name(Provider) }
            };
        }
    }
}
