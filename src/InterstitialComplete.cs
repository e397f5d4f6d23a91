/*
 * Display outcome an adapter hands the manager; only Served results are recorded.
 */
using UnityEngine;

public class InterstitialComplete
{
    public AdvertisingProvider Provider;
    public bool Served;
    public bool Tapped;
}
