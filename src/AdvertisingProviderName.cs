/*
 * Maps a provider value to the name used in the manager's log messages; any value other than the
 * three known providers gives "Unknown".
 */
using UnityEngine;

public static class AdvertisingProviderName
{
    public static string Name(AdvertisingProvider provider)
    {
        if (provider == AdvertisingProvider.Flurry)
        {
            return "Flurry";
        }
        else if (provider == AdvertisingProvider.Chartboost)
        {
            return "Chartboost";
        }
        else if (provider == AdvertisingProvider.AdMob)
        {
            return "AdMob";
        }
        else
        {
            return "Unknown";
        }
    }
}
