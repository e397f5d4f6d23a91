/*
 * Custom event for an interstitial that was shown, reporting how long it stayed, whether it was
 * tapped and which provider served it.
 */
using System.Collections.Generic;

public class InterstitialServedEvent : CustomEvent
{
    public float Duration;
    public bool Tapped;
    public AdvertisingProvider Provider;

    public InterstitialServedEvent() : base("InterstitialServed")
    {
    }

    public override Dictionary<string, string> Parameters
    {
        get
        {
            // Duration keeps one decimal, so 2.46 is sent as "2.5". Tapped is sent as "True" or
            // "False".
            return new Dictionary<string, string>
            {
                { "Duration", Duration.ToString("0.0") },
                { "Tapped", Tapped.ToString() },
                { "Provider", AdvertisingProviderName.Name(Provider) }
            };
        }
    }
}
