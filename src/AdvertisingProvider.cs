/// <summary>
/// Names the three advertising services the game can choose between.
/// </summary>
public enum AdvertisingProvider
{
    Flurry,
    Chartboost,
    AdMob
}
