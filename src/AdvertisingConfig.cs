/*
 * Holds advertising settings read from JSON with LitJson: provider weightings, interstitial timing
 * and level spacing. FromJson overwrites only the fields whose keys are present, so absent keys
 * keep their initializer values, and it sets Loaded last. ToJson returns null.
 */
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

        // A plain int cast is used here, so these keys must hold whole numbers; a fractional value
        // makes the conversion fail.
        if (data.ContainsKey("FlurryWeighting")) FlurryWeighting = (int)data["FlurryWeighting"];
        if (data.ContainsKey("ChartBoostWeighting")) ChartBoostWeighting = (int)data["ChartBoostWeighting"];
        if (data.ContainsKey("AdMobWeighting")) AdMobWeighting = (int)data["AdMobWeighting"];

        // LitJson stores whole numbers as int and fractional ones as double, so both forms are
        // accepted: 30 becomes 30f and 2.5 becomes 2.5f.
        if (data.ContainsKey("InterstitialMinInterval")) InterstitialMinInterval = data["InterstitialMinInterval"].IsDouble ? (float)(double)data["InterstitialMinInterval"] : (int)data["InterstitialMinInterval"];

        if (data.ContainsKey("TryAnotherProviderTimeframe")) TryAnotherProviderTimeframe = data["TryAnotherProviderTimeframe"].IsDouble ? (float)(double)data["TryAnotherProviderTimeframe"] : (int)data["TryAnotherProviderTimeframe"];

        if (data.ContainsKey("InterstitialMinAdLevelIndex")) InterstitialMinAdLevelIndex = (int)data["InterstitialMinAdLevelIndex"];
        if (data.ContainsKey("InterstitialLevelsPerAd")) InterstitialLevelsPerAd = (int)data["InterstitialLevelsPerAd"];

        // Reached only when parsing and every cast succeed; a throw earlier leaves Loaded
        // unchanged.
        Loaded = true;
    }
}
