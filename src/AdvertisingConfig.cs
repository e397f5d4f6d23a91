using UnityEngine;

public class AdvertisingConfig : JsonSerializable
{
    public bool Loaded;
    public string Error;

    public int FlurryWeighting;
    public int ChartBoostWeighting;
    public int AdMobWeighting;

    public float InterstitialMinInterval;
    public float TryAnotherProviderTimeframe = 5f;

    public int InterstitialMinAdLevelIndex = 5;
    public int InterstitialLevelsPerAd = 1;

    public AdvertisingConfig()
    {
    }

    public string ToJson()
    {
        return null;
    }

    public void FromJson(string json)
    {
        LitJson.JsonData data = LitJson.JsonMapper.ToObject(json);

        // LitJson indexers may throw on a missing key rather than return null, so these checks may
        // not protect against absent fields.
        if (data["FlurryWeighting"] != null) FlurryWeighting = (int)data["FlurryWeighting"];
        if (data["ChartBoostWeighting"] != null) ChartBoostWeighting = (int)data["ChartBoostWeighting"];
        if (data["AdMobWeighting"] != null) AdMobWeighting = (int)data["AdMobWeighting"];

        // The value is cast to int, so a fractional JSON value here or in
        // TryAnotherProviderTimeframe will not come through as a fraction.
        if (data["InterstitialMinInterval"] != null) InterstitialMinInterval = (int)data["InterstitialMinInterval"];

        if (data["TryAnotherProviderTimeframe"] != null) TryAnotherProviderTimeframe = (int)data["TryAnotherProviderTimeframe"];

        if (data["InterstitialMinAdLevelIndex"] != null) InterstitialMinAdLevelIndex = (int)data["InterstitialMinAdLevelIndex"];
        if (data["InterstitialLevelsPerAd"] != null) InterstitialLevelsPerAd = (int)data["InterstitialLevelsPerAd"];

        // Loaded is set only when parsing finishes without an exception.
        Loaded = true;
    }
}
